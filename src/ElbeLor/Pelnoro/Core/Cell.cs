using UnityEngine;

namespace ElbeLor.Pelnoro.Core
{
	/// <summary>
	/// One slot of WordRegion's grid.
	/// </summary>
	public class Cell : MonoBehaviour
	{
		public int row;
		public int col;
		public char content;			// the letter of the word map
		public GameObject cellBg;
		public GameObject letter;
		public GameObject coin;
		public bool empty;				// no letter here
		public bool filled;
		public bool hinted;
		public bool animating;
		public bool isCoinLetter;
	}
}
