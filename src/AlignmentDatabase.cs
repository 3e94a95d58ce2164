/*
 * Looks up which configured score band a value falls in, yielding that band's title and badge
 * sprite.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewAlignmentDatabase", menuName = "AlignmentDatabase")]
public class AlignmentDatabase : ScriptableObject {
    public List<AlignmentRange> database;

	/// <summary>
	/// The first match in list order wins, so a bound shared by two ranges, such as 0.5, goes to
	/// the earlier range; no match returns null.
	/// </summary>
	public AlignmentRange getAlignmentRange(float score) {
		foreach (AlignmentRange aR in database) {
			if (aR.inRange(score)) {
				return aR;
			}
		}
		return null;
	}
};

[System.Serializable]
public class AlignmentRange {
	public string alignmentTitle;
	public Sprite alignmentBadge;
	[Range(-2.0f, 2.0f)]
	public float lowerBound;
	[Range(-2.0f, 2.0f)]
	public float upperBound;

	public bool inRange(float score) {
		if (lowerBound <= score && score <= upperBound) {
			return true;
		}
		return false;
	}
}
