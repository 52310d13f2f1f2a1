/*
 * Holds one puzzle variant: a clue text, and for each lever, the floors that lever flips.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGamesHallwayCombination : MonoBehaviour {
	[Multiline]
	public string CombinationClue = string.Empty;

	public VoxelBuilder[] Lever1Floors = new VoxelBuilder[] { };
	public VoxelBuilder[] Lever2Floors = new VoxelBuilder[] { };
	public VoxelBuilder[] Lever3Floors = new VoxelBuilder[] { };
	public VoxelBuilder[] Lever4Floors = new VoxelBuilder[] { };
	public VoxelBuilder[] Lever5Floors = new VoxelBuilder[] { };
}
