/*
 * Runs a lever puzzle: on Awake it picks one combination component on the same object, shows that
 * combination's clue, and collects every floor any lever can affect. Each Toggle call flips the
 * visibility of the pulled lever's floors. It then fires success only when all collected floors
 * are visible, and fail otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LevelGamesHallway : MonoBehaviour {
	public GameTagTrigger PasswordHint = null;

	[Header("Levers")]
	public StateToggler Lever1 = null;
	public StateToggler Lever2 = null;
	public StateToggler Lever3 = null;
	public StateToggler Lever4 = null;
	public StateToggler Lever5 = null;

	private LevelGamesHallwayCombination Combination = null;
	/// <summary>
	/// -1 picks a random combination; any other value indexes the combination components directly,
	/// so it must be below their count.
	/// </summary>
	public int SpecificCombination = -1;

	[Header("Events")]
	public UnityEvent OnSequenceSuccess = new UnityEvent();
	public UnityEvent OnSequenceFail = new UnityEvent();

	private List<VoxelBuilder> AllFloors = new List<VoxelBuilder> ();

	void Awake () {
		GetRandomCombination ();

		// The combination must be chosen first, because the clue and the floor arrays come from
		// it.
		PasswordHint.SetMessage (Combination.CombinationClue);

		AddFloorsToList (Combination.Lever1Floors);
		AddFloorsToList (Combination.Lever2Floors);
		AddFloorsToList (Combination.Lever3Floors);
		AddFloorsToList (Combination.Lever4Floors);
		AddFloorsToList (Combination.Lever5Floors);
	}

	private void GetRandomCombination () {
		LevelGamesHallwayCombination[] AllCombinations = GetComponents<LevelGamesHallwayCombination> ();

		if (SpecificCombination == -1) {
			// Random.Range with int bounds excludes the maximum, so with 3 components it returns
			// 0, 1 or 2.
			Combination = AllCombinations [Random.Range (0, AllCombinations.Length)];
		} else {
			Combination = AllCombinations [SpecificCombination];
		}
	}

	public void Toggle (StateToggler toggler) {
		// A toggler that matches no lever leaves this empty, so nothing flips, but success or fail
		// still fires.
		VoxelBuilder[] FloorGroup = new VoxelBuilder[0];
		bool Success = true;

		if (toggler == Lever1) {
			FloorGroup = Combination.Lever1Floors;
		} else if (toggler == Lever2) {
			FloorGroup = Combination.Lever2Floors;
		} else if (toggler == Lever3) {
			FloorGroup = Combination.Lever3Floors;
		} else if (toggler == Lever4) {
			FloorGroup = Combination.Lever4Floors;
		} else if (toggler == Lever5) {
			FloorGroup = Combination.Lever5Floors;
		}

		for (int x = 0; x < FloorGroup.Length; x++) {
			if (FloorGroup [x].IsVisible) {
				FloorGroup [x].Hide ();
			} else {
				FloorGroup [x].Show ();
			}
		}

		// A floor shared by several levers is checked once here, since AddFloorsToList skips
		// duplicates.
		for (int x = 0; x < AllFloors.Count; x++) {
			if (!AllFloors[x].IsVisible) {
				Success = false;
				break;
			}
		}

		// Fail fires on every toggle that leaves any floor hidden.
		if (Success) {
			OnSequenceSuccess.Invoke ();
		} else {
			OnSequenceFail.Invoke ();
		}
	}

	private void AddFloorsToList (VoxelBuilder[] floors) {
		for (int x = 0; x < floors.Length; x++) {
			if (!AllFloors.Contains (floors[x])) {
				AllFloors.Add (floors[x]);
			}
		}
	}
}
