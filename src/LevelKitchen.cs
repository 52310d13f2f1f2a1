/*
 * Shows the wet floor piece by piece, each piece waiting its own delay after the previous one, and
 * hides all pieces at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelKitchen : MonoBehaviour {
    public WetFloorShower[] FloorPieces = new WetFloorShower[0];
    private bool isShowing;
    
    public void HideWetFloor() {
        isShowing = false;
        
        for (int i = 0; i < FloorPieces.Length; i++) {
            FloorPieces[i].Floor.SetActive(false);
        }
    }
    
    public void ShowWetFloor() {
        isShowing = true;
        StartCoroutine(ShowFloorPiece(0));
    }
    
    /// <summary>
    /// Delays add up: with delays 0.5 and 1, the second piece appears 1.5 s after ShowWetFloor;
    /// clearing isShowing ends the chain after the current wait.
    /// </summary>
    IEnumerator ShowFloorPiece(int index) {
        if (index < FloorPieces.Length) {
            var floorPiece = FloorPieces[index];
            yield return new WaitForSeconds(floorPiece.Delay);
            if (isShowing) {
                floorPiece.Floor.SetActive(true);
                StartCoroutine(ShowFloorPiece(++index));
            }
        }
    }
}
