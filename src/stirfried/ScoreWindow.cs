/*
 * Holds the text labels for six score readouts and has no behaviour of its own.
 */
using UnityEngine;

namespace jargon.stirfried
{
	public class ScoreWindow : MonoBehaviour
	{
		public TextMesh avgCookScore;
		public TextMesh flavorScore;
		public TextMesh presentationScore;
		public TextMesh aggregateScore;
		public TextMesh originalityScore;
		public TextMesh ratingsScore;
	}
}
