/*
 * Builds the letter grid of a word level and tracks play on it. Load lays out one cell per
 * position of the level's character map, finds the cells of each answer, and then either restores
 * saved progress or starts fresh; normal and daily modes keep separate saved fields in UserData.
 * CheckAnswer sorts each swiped word into a new answer, an extra word, a repeat or a miss, shows
 * the answer's letters with scale tweens, and saves filled words, hint maps and the combo count.
 * ShowHint shows one letter at a time, and CheckAndFillWord completes any answer whose cells are
 * all shown. In daily mode a butterfly sits on one answer and moves along it; tween counters
 * decide when input is unmasked and when the level ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core.UI;
using System.Linq;

namespace ElbeLor.Pelnoro.Core
{
	/// <summary>
	/// Singleton component. Awake stores the most recent instance in a static field, and other code
	/// reaches it through Instance.
	/// </summary>
	public class WordRegion : MonoBehaviour {

		/// <summary>
		/// Prefix of the cheer sprite paths. ShowCheer appends currHit - 1 to it, so a combo of 3
		/// loads Textures/GameScene/CheerWord2.
		/// </summary>
		private const string CheerText = "Textures/GameScene/CheerWord";
		/// <summary>
		/// Shrinks backgrounds and letters below the computed cell size. A background gets a
		/// further 1.1 factor, so a 100-unit cell gets a 99-unit background (100 × 0.9 × 1.1).
		/// </summary>
		private const float CellSizeOffset = 0.9f;
		/// <summary>
		/// Extra factor for letter images. For a 100-unit cell a letter is 100 × 0.9 × 1.09 = 98.1
		/// units square.
		/// </summary>
		private const float NewLetterBgFactor = 1.09f;

		public Camera camera;
		public TextPreview textPreview;
		public GameObject wordStarEffect;
		/// <summary>
		/// Daily progress bar objects, taken from GameSceneUIManager in Load. FlyToTop aims the
		/// flying butterfly with them, and they are only set in daily mode.
		/// </summary>
		private GameObject progressBarFill;
		private Image fillImg;
		private int numWords;
		private int numCol;
		private int numRow;
		private float cellSize;
		private float startFirstColX;
		private bool hasLongLine;

		/// <summary>
		/// Grid of Cell components indexed [row, col], with one entry for every WordMap position,
		/// blanks included. Blank entries have empty set and no cellBg or letter, so loops check
		/// empty before touching those objects.
		/// </summary>
		private Cell[,] cellTable;
		public GameObject cell;
		public GameObject letter;
		public GameObject canvas;
		/// <summary>
		/// Nothing assigns this, so it stays 0 and the layout formulas in Load give cells with no
		/// gap between them.
		/// </summary>
		private int cellGap;
		private RectTransform rt;
		/// <summary>
		/// Answers found so far. CheckAnswer uses it to tell new answers from repeats, and
		/// SaveFillWord mirrors each addition into UserData.
		/// </summary>
		private List<string> filledWords = new List<string>();
		/// <summary>
		/// Extra words found so far; a second swipe of one of these counts as a repeat.
		/// </summary>
		private List<string> foundExtraWords = new List<string>();
		/// <summary>
		/// Consecutive successful finds. It is reset to 0 by a repeat or by a wrong word of more
		/// than one letter, picks the combo sound above 2 and a cheer at 2 or more, and is saved as
		/// CurrentHit.
		/// </summary>
		private int currHit;
		/// <summary>
		/// Counts single-letter submissions. At 3 a tip is shown and the count restarts, and any
		/// longer word resets it.
		/// </summary>
		private int clickOnlyOneWord;
		/// <summary>
		/// Counts multi-letter words whose length matches no answer length. Every third one
		/// triggers ShowTipRegion.
		/// </summary>
		private int wrongLength;
		/// <summary>
		/// Number of cells whose show tween is still running. Each Cell's animating flag stops a
		/// cell from being counted twice, and the completion check waits for this to reach 0.
		/// </summary>
		private int currentPlayingAnime;
		/// <summary>
		/// Intro tweens still running. The input mask is lifted when this falls back to 0.
		/// </summary>
		private int currInitCellAnime;
		/// <summary>
		/// Grid dimensions copied from the level data in Load. Every row-major index in this class
		/// is row * cellCol + col.
		/// </summary>
		private int cellRow, cellCol;
		/// <summary>
		/// True for 0.8 s after a cheer is spawned.
		/// </summary>
		public bool cheerDisplaying;
		private GameObject reward;
		/// <summary>
		/// Maps each answer to its cells in reading order, and is filled by InitWordIndex. The
		/// lookups in CheckAnswer, ShowHint and the butterfly code expect an entry for every answer
		/// they are given.
		/// </summary>
		private Dictionary<string, List<Cell>> answerInfo = new Dictionary<string, List<Cell>>();
		/// <summary>
		/// Holds, for each answer not yet found, how many of its leading cells are already shown.
		/// ShowHint advances these counts and hints the word with the lowest one; an entry is
		/// removed once its word is filled.
		/// </summary>
		private Dictionary<string, int> hintCount = new Dictionary<string, int>();
		private GameObject extraWordObject;
		private LevelData levelData;
		private static WordRegion instance;
		public string currCheckWord;

		/// <summary>
		/// Position, within currButterflyWord, of the cell the butterfly sits on. It is saved with
		/// the word so RecoverButterfly can put the butterfly back.
		/// </summary>
		private int currButterflyWordIndex;
		/// <summary>
		/// Answer the butterfly is on. string.Empty means there is no butterfly, which
		/// MoveButterfly checks first.
		/// </summary>
		public string currButterflyWord = string.Empty;
		/// <summary>
		/// Reward tier reached by the butterfly count. FlyToTop sets it, and CheckGameComplete adds
		/// it to BeanNum when a daily level ends.
		/// </summary>
		public int beanNum;
		public GameObject butterFly;
		/// <summary>
		/// Cell under the butterfly. CheckAnswer tests whether a found word passes through it.
		/// </summary>
		private Cell currButterflyCell;

		[Header("划词动效")]
		public float BgScaleIncreaseTime = 0.12f;
		public float BgScaleDecreaseTime = 0.4f;
		/// <summary>
		/// Per-letter stagger. CellAnimeStart delays cell i by i times this value, so with 0.04 the
		/// fourth letter (i = 3) starts 0.12 s after the first.
		/// </summary>
		public float BgScaleDelay = 0.04f;
		/// <summary>
		/// Duration of each half of the show animation: shrinking to zero, then growing back to
		/// full size.
		/// </summary>
		public float LetterScaleTime = 0.24f;

		GameObject transition;

		public static WordRegion Instance {
			get {
				return instance;
			}
		}

		/// <summary>
		/// Registers the singleton. When TestConfig's CheckLevel is on, ShowHint is invoked every
		/// 0.01 s after one second, so letters keep being shown without any input.
		/// </summary>
		void Awake() {
			instance = this;
			rt = GetComponent<RectTransform> ();

			if (TestConfig.Instance.CheckLevel) {
				InvokeRepeating ("ShowHint", 1f, 0.01f);
			}
		}

		// Use this for initialization
		void Start () {
			// Masks input during the intro. StartCellAnimeEnd lifts the mask when the last intro
			// tween finishes.
			TransMaskDlg.Instance.Enable();
			if (GlobalVariables.GameType == Constants.DailyChallenge)
			{
			}
		}

		/// <summary>
		/// Must run once per level before the other methods here, because it builds cellTable and
		/// answerInfo. The order of steps matters: cells are made first, then the intro starts,
		/// then answers are located (which may add coin stars), and only then is saved progress
		/// applied, since restoring removes coins and places letters on cells that already exist.
		/// </summary>
		public void Load(LevelData _levelData) {
			levelData = _levelData;
			cellRow = levelData.Row;
			cellCol = levelData.Col;
			currHit = 0;
			GlobalVariables.CurrWrongCombo = 0;

			RectTransform rt = (RectTransform)transform;
			// Finds the largest square cell that fits the width, and the one that fits the height;
			// the smaller of the two is used. For a 600 × 800 region with 6 columns and 4 rows,
			// the horizontal size is 100 and the vertical size is 200, so cellSize is 100.
			float wordCellSizeH = (rt.rect.width - (_levelData.Col + 1) * cellGap) / _levelData.Col;
			float wordCellSizeV = (rt.rect.height - (_levelData.Row + 1) * cellGap) / _levelData.Row;
			float cellXGap = 0f;
			float cellYGap = 0f;

			// These margins centre the grid. In the same example, cellXGap = (600 - 600) / 2 = 0
			// and cellYGap = (800 - 400) / 2 = 200.
			if (wordCellSizeV >= wordCellSizeH) {
				cellXGap = (rt.rect.width - wordCellSizeH * cellCol - (cellCol - 1) * cellGap) / 2;
				cellYGap = (rt.rect.height - wordCellSizeH * cellRow - (cellRow - 1) * cellGap) / 2;
				cellSize = wordCellSizeH;
			} else {
				cellXGap = (rt.rect.width - wordCellSizeV * cellCol - (_levelData.Col - 1) * cellGap) / 2;
				cellYGap = (rt.rect.height - wordCellSizeV * cellRow - (_levelData.Row - 1) * cellGap) / 2;
				cellSize = wordCellSizeV;
			}

			cellTable = new Cell[cellRow, cellCol];

			for (int i = 0; i < cellRow; i++) {
				for (int j = 0; j < cellCol; j++) {
					// Every position gets its own Cell component, all added to this GameObject.
					// Blank positions therefore still have an entry.
					cellTable[i, j] = gameObject.AddComponent<Cell>();
					cellTable[i, j].row = i;
					cellTable[i, j].col = j;

					// WordMap is read row by row, and a space marks a position that has no letter.
					if (levelData.WordMap [i * cellCol + j] != ' ') {
						GameObject _cell = Instantiate(cell, Vector3.zero, Quaternion.identity);
						_cell.transform.SetParent(transform, false);

						// Coordinates are local to the region's centre, with x growing by column
						// and y falling by row. In the example, cell (0,0) gets x = 50 - 300 + 0 =
						// -250 and y = 800 - 50 - 400 - 200 = 150.
						float cellX = j * cellSize + cellSize / 2 + cellGap * j - rt.rect.width / 2 + cellXGap;
						float cellY = rt.rect.height - i * cellSize - cellSize / 2 - cellGap * i - rt.rect.height / 2 - cellYGap;

						cellTable [(i), (j)].cellBg = _cell;
						cellTable [(i), (j)].content = levelData.WordMap [i * cellCol + j];
						cellTable [(i), (j)].filled = false;
						cellTable [(i), (j)].empty = false;

						// Starts at zero scale so that PlayStartCellAnim can grow the cell in.
						_cell.transform.localScale = Vector3.zero;
						_cell.transform.localPosition = new Vector3(cellX, cellY, 0f);
						RectTransform _rt2 = (RectTransform)_cell.transform;
						_rt2.sizeDelta = new Vector2(cellSize * CellSizeOffset * 1.1f, cellSize * CellSizeOffset * 1.1f);

						GameObject _letter = Instantiate (letter);
						_letter.transform.SetParent(cellTable [(i), (j)].cellBg.transform);

						// The letter sprite is loaded by its character name under Words/. The
						// letter starts hidden and at zero scale until it is shown.
						Sprite letterSprite = Resources.Load<Sprite>("Words/" + cellTable [(i), (j)].content);
						_letter.GetComponent<Image>().sprite = letterSprite;
						_letter.GetComponent<Image>().SetNativeSize();
						_letter.transform.localScale = new Vector3(0.0f, 0f, 1);
						_letter.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
						RectTransform _rt = (RectTransform)_letter.transform;
						_rt.sizeDelta = new Vector2(cellSize * CellSizeOffset * NewLetterBgFactor, cellSize * CellSizeOffset * NewLetterBgFactor);
						cellTable [(i), (j)].letter = _letter;
                        
						iTween.Init(cellTable[(i), (j)].letter);
						// Whether the letter is active is the test IsAllCellFilled uses to decide
						// if a cell is shown.
						cellTable [(i), (j)].letter.SetActive(false);
					} else {
						cellTable [(i), (j)].empty = true;             // no word
					}
				}
			}

			PlayStartCellAnim();
			InitAnswerIndexs ();
			if (GlobalVariables.GameType == Constants.NormalGame)
			{
				// Saved progress is used only if it was saved for this same level and
				// CheckProgress finds it consistent with this level. Otherwise CreateNew replaces
				// the saved fields.
				if(UserData.Instance.GetService().HasSavedProgress && UserData.Instance.GetService().ProgressLevel == UserData.Instance.GetService().CurrentLevel && CheckProgress()) {
					CreateFromProgress();
				} else {
					CreateNew();
				}
			} else {
				// Daily mode uses its own progress bar and its own Daily* saved fields. The first
				// daily load of a day reports PlayDailyChalange through Functions and sets
				// IfPlayedDailyToday.
				GameSceneUIManager.Instance.InitProgressBar();
				progressBarFill = GameSceneUIManager.Instance.dailyProgressBar;
				fillImg = GameSceneUIManager.Instance.fillImg;
				if(!UserData.Instance.GetService().IfPlayedDailyToday) {
					Functions.Instance.UmengAnalysis("PlayDailyChalange");
					UserData.Instance.GetService().IfPlayedDailyToday = true;
				}
				if(UserData.Instance.GetService().DailyHasSavedProgress && CheckDailyProgress()) {
					CreateFromDailyProgress();
				} else {
					CreateNewDaily();
				}
			}

		}

		/// <summary>
		/// Grows each letter cell from zero to full size. The delay rises with row and column, so
		/// the grid fills in as a diagonal wave: with row interval r and column interval c, cell
		/// (2,3) starts after 2r + 3c. Each tween adds one to currInitCellAnime and takes it off
		/// again when it completes.
		/// </summary>
		private void PlayStartCellAnim() {
			for(int i = 0; i < cellRow; i ++) {
				for(int j = 0; j < cellCol; j++) {
					if(!cellTable[i, j].empty) {
						currInitCellAnime ++;
						cellTable[i, j].cellBg.transform.DOScale(Vector3.one, 
						                                         TestConfig.Instance.InTime)
							.SetDelay(i * TestConfig.Instance.InRowIntervation + j * TestConfig.Instance.InColIntervation)
							.OnComplete(() => StartCellAnimeEnd());
					}
				}
			}
		}

		/// <summary>
		/// When the last intro tween ends, the mask is lifted and CheckGameComplete runs. That ends
		/// the level at once if restored progress had already shown every cell.
		/// </summary>
		public void StartCellAnimeEnd() {
			currInitCellAnime --;
			if(currInitCellAnime == 0) {
				TransMaskDlg.Instance.Disable();
				CheckGameComplete();
			}
		}

		/// <summary>
		/// Exit animation, walked in reverse order. Each cell fades its background and letter and
		/// moves by OutDest on y. The delay (cellRow - i) × row interval + (cellCol - j) × column
		/// interval is larger toward the top-left. On grids of 5 or fewer columns the time factor
		/// is cellCol × 2 - j, so in a 5-column grid column 4 moves for 6 × OutAcceler and column 0
		/// for 10 ×.
		/// </summary>
		public void PlayFinishCellAnim() {
			for(int i = cellRow - 1; i >= 0; i--) {
				for(int j = cellCol - 1; j >= 0; j--) {
					if(!cellTable[i,j].empty) {
						Functions.Instance.FadeOut(cellTable[i, j].cellBg, 3.5f, 0f, true);
						Functions.Instance.FadeOut(cellTable[i, j].letter, 3.5f, 0f, true);
						Hashtable hash = new Hashtable();
						hash.Add("y", TestConfig.Instance.OutDest);
						hash.Add("delay", (cellRow - i) * TestConfig.Instance.OutRowIntervation + (cellCol - j) * TestConfig.Instance.OutColIntervation);
						if(cellCol <= 5) {
							hash.Add("time", TestConfig.Instance.OutAcceler * (cellCol * 2 - j));
						} else {
							hash.Add("time", TestConfig.Instance.OutAcceler * (cellCol - j));
						}
						hash.Add("easeType", iTween.EaseType.linear);
						iTween.MoveBy(cellTable[i, j].cellBg, hash);
					}
				}
			}
		}

		/// <summary>
		/// Checks saved normal-mode progress against this level before it is restored. Hinted
		/// positions must hold letters, each saved filled word and extra word must belong to this
		/// level, and each character at a saved filled position must appear in some saved filled
		/// word. Any failure returns false, and Load then starts a new game.
		/// </summary>
		public bool CheckProgress() {
			Debug.Log("CheckProgress");
			for(int i = 0; i < UserData.Instance.GetService().HintWordMap.Length; i ++ ) {
				if(UserData.Instance.GetService().HintWordMap[i] && levelData.WordMap[i] == ' ') {
					Debug.Log("HintWordMap Error");
					return false;
				}
			}
			for(int i = 0; i < UserData.Instance.GetService().FillWordMap.Length; i ++ ) {
				if(UserData.Instance.GetService().HintWordMap[i] && levelData.WordMap[i] == ' ') {
					Debug.Log("FillWordMap Error");
					return false;
				}
			}
			foreach(string word in UserData.Instance.GetService().FilledWords) {
				if(!levelData.Answers.Contains(word)) {
					Debug.Log("FilledWords Error");
					return false;
				}
			}
			foreach(string word in UserData.Instance.GetService().FoundExtraWords) {
				if(!levelData.ExtraWords.Contains(word)) {
					Debug.Log("ExtraWords Error");
					return false;
				}
			}


			List<char> answerWords = new List<char>();
			for(int i = 0; i < UserData.Instance.GetService().FillWordMap.Length; i ++ ) {
				if(UserData.Instance.GetService().FillWordMap[i]) {
					answerWords.Add(levelData.WordMap[i]);
				}
			}
			List<char> fillWords = new List<char>();
			foreach(string word in UserData.Instance.GetService().FilledWords) {
				for(int i = 0; i < word.Length; i ++) {
					fillWords.Add(word[i]);
				}
			}

			// This test only checks that a character occurs: a filled 'A' passes if any saved
			// filled word contains an 'A', however many filled positions hold 'A'.
			foreach(char ch in answerWords) {
				if(!fillWords.Contains(ch)) {
					Debug.Log("answer and fill char not same");
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Runs the same checks as CheckProgress against the Daily* saved fields.
		/// </summary>
		public bool CheckDailyProgress() {
			Debug.Log("CheckProgress");
			for(int i = 0; i < UserData.Instance.GetService().DailyHintWordMap.Length; i ++ ) {
				if(UserData.Instance.GetService().DailyHintWordMap[i] && levelData.WordMap[i] == ' ') {
					Debug.Log("HintWordMap Error");
					return false;
				}
			}
			for(int i = 0; i < UserData.Instance.GetService().DailyFillWordMap.Length; i ++ ) {
				if(UserData.Instance.GetService().DailyHintWordMap[i] && levelData.WordMap[i] == ' ') {
					Debug.Log("FillWordMap Error");
					return false;
				}
			}
			foreach(string word in UserData.Instance.GetService().DailyFilledWords) {
				if(!levelData.Answers.Contains(word)) {
					Debug.Log("FilledWords Error");
					return false;
				}
			}
			foreach(string word in UserData.Instance.GetService().DailyFoundExtraWords) {
				if(!levelData.ExtraWords.Contains(word)) {
					Debug.Log("ExtraWords Error");
					return false;
				}
			}


			List<char> answerWords = new List<char>();
			for(int i = 0; i < UserData.Instance.GetService().DailyFillWordMap.Length; i ++ ) {
				if(UserData.Instance.GetService().DailyFillWordMap[i]) {
					answerWords.Add(levelData.WordMap[i]);
				}
			}
			List<char> fillWords = new List<char>();
			foreach(string word in UserData.Instance.GetService().DailyFilledWords) {
				for(int i = 0; i < word.Length; i ++) {
					fillWords.Add(word[i]);
				}
			}

			foreach(char ch in answerWords) {
				if(!fillWords.Contains(ch)) {
					Debug.Log("answer and fill char not same");
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Rebuilds the grid from saved normal-mode progress. Each hinted position gets a new
		/// letter at 60% alpha and each filled position a new letter at full alpha, and both lose
		/// any coin star. The saved word lists, hint counts and combo count are then copied in, and
		/// any exception falls back to CreateNew.
		/// </summary>
		public void CreateFromProgress() {
			Debug.Log("CreateFromProgress");
			try {
				if(UserData.Instance.GetService().HintWordMap != null) {
					for(int i = 0; i < cellRow; i ++) {
						for(int j = 0; j < cellCol; j++) {
							if(UserData.Instance.GetService().HintWordMap[i * cellCol + j]) {
								// Unlike in Load, this letter is created active and at full scale,
								// so it shows at once and counts as shown in IsAllCellFilled.
								GameObject _letter = Instantiate (letter);
								_letter.transform.SetParent(cellTable [(i), (j)].cellBg.transform);
								
								Sprite letterSprite = Resources.Load<Sprite>("Words/" + cellTable [(i), (j)].content);
								_letter.GetComponent<Image>().sprite = letterSprite;
								_letter.transform.localScale = new Vector3(1, 1, 1);
								_letter.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
								Color alpha = _letter.GetComponent<Image>().color;
								// Hinted letters are drawn half-transparent at alpha 0.6, the same
								// value ShowHint uses.
								alpha.a = 0.6f;
								_letter.GetComponent<Image>().color = alpha;
								RectTransform _rt = (RectTransform)_letter.transform;
								_rt.sizeDelta = new Vector2(cellSize * CellSizeOffset * NewLetterBgFactor, cellSize * CellSizeOffset * NewLetterBgFactor);
								cellTable [(i), (j)].letter = _letter;
								cellTable [(i), (j)].hinted = true;
								if(cellTable[i, j].coin != null) {
									Destroy(cellTable[i, j].coin);
									cellTable[i, j].coin = null;
								}
							}
						}
					}
				} else {
					// With no saved map, an all-false map sized to the grid is allocated so that
					// SaveHints has an array to write into.
					UserData.Instance.GetService().HintWordMap = new bool[cellRow * cellCol];
				}

				if(UserData.Instance.GetService().FillWordMap != null) {
					Debug.Log("Fill Word Map Not null");
					for(int i = 0; i < cellRow; i ++) {
						for(int j = 0; j < cellCol; j++) {
							if(UserData.Instance.GetService().FillWordMap[i * cellCol + j]) {
								GameObject _letter = Instantiate (letter);
								_letter.transform.SetParent(cellTable [(i), (j)].cellBg.transform);
								
								Sprite letterSprite = Resources.Load<Sprite>("Words/" + cellTable [(i), (j)].content);
								_letter.GetComponent<Image>().sprite = letterSprite;
								_letter.transform.localScale = new Vector3(1, 1, 1);
								_letter.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
								RectTransform _rt = (RectTransform)_letter.transform;
								_rt.sizeDelta = new Vector2(cellSize * CellSizeOffset * NewLetterBgFactor, cellSize * CellSizeOffset * NewLetterBgFactor);
								cellTable [(i), (j)].letter = _letter;
								cellTable [(i), (j)].filled = true;
								if(cellTable[i, j].coin != null) {
									Destroy(cellTable[i, j].coin);
									cellTable[i, j].coin = null;
								}
							}
						}
					}
				} else {
					// Same for the fill map, which SaveFills writes into.
					UserData.Instance.GetService().FillWordMap = new bool[cellRow * cellCol];
				}

				if(UserData.Instance.GetService().FilledWords != null) {
					filledWords = new List<string>(UserData.Instance.GetService().FilledWords);
				}
				if(UserData.Instance.GetService().FoundExtraWords != null) {
					foundExtraWords = new List<string>(UserData.Instance.GetService().FoundExtraWords);
				}
				// A non-empty saved dictionary is copied whole. An empty one, as CreateNew saves,
				// resets every answer to offset 0.
				if(UserData.Instance.GetService().HintCount != null) {
					if(UserData.Instance.GetService().HintCount.Count > 0) {
						foreach (KeyValuePair<string, int> kvp in UserData.Instance.GetService().HintCount) {
							hintCount = new Dictionary<string, int>(UserData.Instance.GetService().HintCount);
						}
					} else {
						hintCount.Clear();
						foreach(string ans in levelData.Answers) {
							hintCount.Add(ans, 0);
						}
					}
				}

				// Marks the saved progress as belonging to the current level and restores the
				// combo count.
				UserData.Instance.GetService().ProgressLevel = UserData.Instance.GetService().CurrentLevel;
				currHit = UserData.Instance.GetService().CurrentHit;
				GlobalVariables.CurrWrongCombo = 0;
			} catch (Exception e) {
				Debug.Log("expection" + e);
				CreateNew();
			}
		}

		/// <summary>
		/// Daily counterpart of CreateFromProgress, reading the Daily* fields. It also puts the
		/// butterfly back 0.1 s later through Invoke, and on any exception it starts a fresh daily
		/// game.
		/// </summary>
		public void CreateFromDailyProgress() {
			Debug.Log("Create Daily Challenge From Progress.");
			try {
				if(UserData.Instance.GetService().DailyHintWordMap != null) {
					for(int i = 0; i < cellRow; i ++) {
						for(int j = 0; j < cellCol; j++) {
							if(UserData.Instance.GetService().DailyHintWordMap[i * cellCol + j]) {
								GameObject _letter = Instantiate (letter);
								_letter.transform.SetParent(cellTable [(i), (j)].cellBg.transform);
								
								Sprite letterSprite = Resources.Load<Sprite>("Words/" + cellTable [(i), (j)].content);
								_letter.GetComponent<Image>().sprite = letterSprite;
								_letter.transform.localScale = new Vector3(1, 1, 1);
								_letter.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
								Color alpha = _letter.GetComponent<Image>().color;
								alpha.a = 0.6f;
								_letter.GetComponent<Image>().color = alpha;
								RectTransform _rt = (RectTransform)_letter.transform;
								_rt.sizeDelta = new Vector2(cellSize * CellSizeOffset * NewLetterBgFactor, cellSize * CellSizeOffset * NewLetterBgFactor);
								cellTable [(i), (j)].letter = _letter;
								cellTable [(i), (j)].hinted = true;
								if(cellTable[i, j].coin != null) {
									Destroy(cellTable[i, j].coin);
									cellTable[i, j].coin = null;
								}
							}
						}
					}
				} else {
					UserData.Instance.GetService().DailyHintWordMap = new bool[cellRow * cellCol];
				}

				if(UserData.Instance.GetService().DailyFillWordMap != null) {
					Debug.Log("Fill Word Map Not null");
					for(int i = 0; i < cellRow; i ++) {
						for(int j = 0; j < cellCol; j++) {
							if(UserData.Instance.GetService().DailyFillWordMap[i * cellCol + j]) {
								GameObject _letter = Instantiate (letter);
								_letter.transform.SetParent(cellTable [(i), (j)].cellBg.transform);
								
								Sprite letterSprite = Resources.Load<Sprite>("Words/" + cellTable [(i), (j)].content);
								_letter.GetComponent<Image>().sprite = letterSprite;
								_letter.transform.localScale = new Vector3(1, 1, 1);
								_letter.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
								RectTransform _rt = (RectTransform)_letter.transform;
								_rt.sizeDelta = new Vector2(cellSize * CellSizeOffset * NewLetterBgFactor, cellSize * CellSizeOffset * NewLetterBgFactor);
								cellTable [(i), (j)].letter = _letter;
								cellTable [(i), (j)].filled = true;
								if(cellTable[i, j].coin != null) {
									Destroy(cellTable[i, j].coin);
									cellTable[i, j].coin = null;
								}
							}
						}
					}
				} else {
					UserData.Instance.GetService().DailyFillWordMap = new bool[cellRow * cellCol];
				}

				if(UserData.Instance.GetService().DailyFilledWords != null) {
					filledWords = new List<string>(UserData.Instance.GetService().DailyFilledWords);
				}
				if(UserData.Instance.GetService().DailyFoundExtraWords != null) {
					foundExtraWords = new List<string>(UserData.Instance.GetService().DailyFoundExtraWords);
				}
				if(UserData.Instance.GetService().DailyHintCount != null) {
					if(UserData.Instance.GetService().DailyHintCount.Count > 0) {
						foreach (KeyValuePair<string, int> kvp in UserData.Instance.GetService().DailyHintCount) {
							hintCount = new Dictionary<string, int>(UserData.Instance.GetService().DailyHintCount);
						}
					} else {
						hintCount.Clear();
						foreach(string ans in levelData.Answers) {
							hintCount.Add(ans, 0);
						}
					}
				}

				GlobalVariables.CurrWrongCombo = 0;
				Invoke("RecoverButterfly", 0.1f);
			} catch (Exception e) {
				Debug.Log("expection" + e);
				CreateNewDaily();
			}
		}

		/// <summary>
		/// Starts normal-mode progress from scratch. Every answer gets hint offset 0, and every
		/// saved list and map is replaced by an empty one sized to the grid so that later Save
		/// calls can index into them.
		/// </summary>
		public void CreateNew() {
			Debug.Log("CreateNew");
			hintCount.Clear();
			foreach (string ans in levelData.Answers) {
				hintCount.Add(ans, 0);
			}
			UserData.Instance.GetService().FilledWords = new List<string>();
			UserData.Instance.GetService().FoundExtraWords = new List<string>();
			// The saved hint counts stay empty while the field holds one zero per answer.
			// CreateFromProgress reads an empty dictionary back as all zeros.
			UserData.Instance.GetService().HintCount = new Dictionary<string, int>();
			UserData.Instance.GetService().HintWordMap = new bool[cellRow * cellCol];
			UserData.Instance.GetService().FillWordMap = new bool[cellRow * cellCol];
			UserData.Instance.GetService().ProgressLevel = UserData.Instance.GetService().CurrentLevel;
		}

		/// <summary>
		/// Daily counterpart of CreateNew. It also places a new butterfly 0.1 s later.
		/// </summary>
		public void CreateNewDaily() {
			Debug.Log("Create New Daily.");
			hintCount.Clear();
			foreach (string ans in levelData.Answers) {
				hintCount.Add(ans, 0);
			}
			UserData.Instance.GetService().DailyFilledWords = new List<string>();
			UserData.Instance.GetService().DailyFoundExtraWords = new List<string>();
			UserData.Instance.GetService().DailyHintCount = new Dictionary<string, int>();
			UserData.Instance.GetService().DailyHintWordMap = new bool[cellRow * cellCol];
			UserData.Instance.GetService().DailyFillWordMap = new bool[cellRow * cellCol];
			Invoke("InitButterFly", 0.1f);
		}			

		/// <summary>
		/// Puts a star image over each cell of the coin word and marks the cell isCoinLetter. The
		/// star sits on cellBg and is stored in coin, which every later way of showing the cell
		/// destroys.
		/// </summary>
		private void CreateStar(List<Cell> word) {
			foreach(Cell cell in word) {
				GameObject _letter = Instantiate (letter);
				_letter.transform.SetParent(cellTable [(cell.row), (cell.col)].cellBg.transform);
				Sprite letterSprite = Resources.Load<Sprite>("Textures/GameScene/CoinWordStar");
				_letter.GetComponent<Image>().sprite = letterSprite;
				_letter.transform.localScale = new Vector3(1f, 1f, 1f);
				_letter.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				RectTransform _rt = (RectTransform)_letter.transform;
				// The 0.8 scale replaces the 1 set just above, so the star appears at 80% of a
				// full cell.
				_rt.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				_rt.sizeDelta = new Vector2(cellSize, cellSize);
				cellTable [(cell.row), (cell.col)].coin = _letter;
				cellTable [(cell.row), (cell.col)].isCoinLetter = true;
			}
		}

		/// <summary>
		/// Finds where an answer lies in the grid. For each cell holding the first letter that
		/// begins a run (blank on the left, or column 0), it reads rightward up to the next blank.
		/// If that run spells the answer, its cells are stored. Otherwise it tries the vertical run
		/// downward from a cell with a blank above it or on row 0. The first match returns true,
		/// and false means the answer is not in the grid.
		/// </summary>
		public bool InitWordIndex(string answerWord) {
			for(int i = 0; i < levelData.Row; i ++) {
				for(int j = 0; j < levelData.Col; j++) {
					// Example: in a row reading "CAT ", the answer CAT at column 0 reads C, A, T
					// and stops at the blank, giving three cells. AT cannot match horizontally
					// there, because the left neighbour of A is C, not a blank.
					if(levelData.WordMap[i * levelData.Col + j] == answerWord[0]) {
						if((j > 0 && levelData.WordMap[i * levelData.Col + (j - 1)] == ' ') || j == 0) {
							List<Cell> letters = new List<Cell>();
							int currPos = j + 1;
							string checkWord = levelData.WordMap[i * levelData.Col + j].ToString();
							letters.Add(cellTable[i, j]);

							// A run always ends at a blank or at the grid edge, so a longer run
							// such as "CATS" does not match CAT.
							if(currPos < levelData.Col) {
								currPos = j + 1;
								while(currPos < levelData.Col) {
									if(levelData.WordMap[i * levelData.Col + currPos] != ' ') {
										checkWord += levelData.WordMap[i * levelData.Col + currPos];
										letters.Add(cellTable[i, currPos]);
										currPos ++;
									} else {
										break;
									}
								}
							} 

							if(checkWord == answerWord) {
								answerInfo[answerWord] = letters;
								// The coin star is added only when the saved CurrentLevel equals
								// the saved Level.
								if(answerWord == levelData.CoinWord && UserData.Instance.GetService().CurrentLevel == UserData.Instance.GetService().Level) {
									CreateStar(answerInfo[answerWord]);
								}
								return true;
							}
						} 
						if((i > 0 && levelData.WordMap[(i - 1) * levelData.Col + j] == ' ') || i == 0) {
							List<Cell> letters = new List<Cell>();
							letters.Add(cellTable[i, j]);
							int currPos = i + 1;
							string checkWord = levelData.WordMap[i * levelData.Col + j].ToString();

							if(currPos < levelData.Row) {
								currPos = i + 1;
								while(currPos < levelData.Row) {
									if(levelData.WordMap[currPos * levelData.Col + j] != ' ') {
										checkWord += levelData.WordMap[currPos * levelData.Col + j];
										letters.Add(cellTable[currPos, j]);
										currPos ++;
									} else {
										break;
									}
								}
							} 

							if(checkWord == answerWord) {
								answerInfo[answerWord] = letters;
								if(answerWord == levelData.CoinWord && UserData.Instance.GetService().CurrentLevel == UserData.Instance.GetService().Level) {
									CreateStar(answerInfo[answerWord]);
								}
								return true;
							}
						} 
					}

				}
			}
			return false;
		}

		/// <summary>
		/// Locates every answer. A failure is only logged, and that answer gets no entry in
		/// answerInfo.
		/// </summary>
		public void InitAnswerIndexs() {
			foreach (string answerString in levelData.Answers) {
				if(!InitWordIndex(answerString)) {
					Debug.Log("can not fill answer");
				}
			}
		}

		/// <summary>
		/// Copies each cell's hinted flag into the saved map for the current mode, using the same
		/// row-major index as WordMap, and marks progress as saved. The map must already exist,
		/// which CreateNew or a restore ensures.
		/// </summary>
		public void SaveHints() {
			if(GlobalVariables.GameType == Constants.NormalGame) {
				for(int i = 0; i < cellRow; i ++) {
					for(int j = 0; j < cellCol; j++) {
						UserData.Instance.GetService().HintWordMap[i * cellCol + j] = cellTable[i, j].hinted;
					}
				}
				UserData.Instance.GetService().HasSavedProgress = true;
			} else {
				for(int i = 0; i < cellRow; i ++) {
					for(int j = 0; j < cellCol; j++) {
						UserData.Instance.GetService().DailyHintWordMap[i * cellCol + j] = cellTable[i, j].hinted;
					}
				}
				
				UserData.Instance.GetService().DailyHasSavedProgress = true;
			}

		}

		/// <summary>
		/// Same as SaveHints, but for the filled flags.
		/// </summary>
		public void SaveFills() {
			if(GlobalVariables.GameType == Constants.NormalGame) {
				for(int i = 0; i < cellRow; i ++) {
					for(int j = 0; j < cellCol; j++) {
						UserData.Instance.GetService().FillWordMap[i * cellCol + j] = cellTable[i, j].filled;
					}
				}
				UserData.Instance.GetService().HasSavedProgress = true;
			} else {
				for(int i = 0; i < cellRow; i ++) {
					for(int j = 0; j < cellCol; j++) {
						UserData.Instance.GetService().DailyFillWordMap[i * cellCol + j] = cellTable[i, j].filled;
					}
				}
				UserData.Instance.GetService().DailyHasSavedProgress = true;
			}

		}

		/// <summary>
		/// Stores a copy, so later changes to hintCount do not alter the saved dictionary.
		/// </summary>
		public void SaveHintCount() {
			if(GlobalVariables.GameType == Constants.NormalGame) {
				UserData.Instance.GetService().HintCount = new Dictionary<string, int>(hintCount);
				UserData.Instance.GetService().HasSavedProgress = true;
			} else {
				UserData.Instance.GetService().DailyHintCount = new Dictionary<string, int>(hintCount);
				UserData.Instance.GetService().DailyHasSavedProgress = true;
			}
		}

		/// <summary>
		/// Appends the word to the saved list for the current mode and then rewrites the whole fill
		/// map from the cells. The word's cells must therefore be marked filled before this call.
		/// </summary>
		public void SaveFillWord(string word) {
			if(GlobalVariables.GameType == Constants.NormalGame) {
				UserData.Instance.GetService().FilledWords.Add(word);
				
				Debug.Log("SaveFillWord " + word + " now is " + UserData.Instance.GetService().FilledWords.Count);
				SaveFills();
				UserData.Instance.GetService().HasSavedProgress = true;
		
			} else {
				UserData.Instance.GetService().DailyFilledWords.Add(word);
				
				SaveFills();
				
				UserData.Instance.GetService().DailyHasSavedProgress = true;
			}
		}

		/// <summary>
		/// Appends the extra word to the saved list for the current mode and marks progress as
		/// saved.
		/// </summary>
		public void SaveFoundExtraWords(string word) {
			if(GlobalVariables.GameType == Constants.NormalGame) {
				UserData.Instance.GetService().FoundExtraWords.Add(word);
			
				UserData.Instance.GetService().HasSavedProgress = true;
				
				Debug.Log("SaveFoundExtraWords " + word + " now is " + UserData.Instance.GetService().FoundExtraWords.Count);
			} else {
				UserData.Instance.GetService().DailyFoundExtraWords.Add(word);
				UserData.Instance.GetService().DailyHasSavedProgress = true;
				Debug.Log("SaveFoundExtraWords " + word + " now is " + UserData.Instance.GetService().FoundExtraWords.Count);
			}
		}

		/// <summary>
		/// Destroys each letter cell's background and letter objects and empties both found lists.
		/// The Cell components and cellTable are left as they are.
		/// </summary>
		public void Clear() {
			foundExtraWords.Clear();
			for(int i = 0; i < cellRow; i ++) {
				for(int j = 0; j < cellCol; j++) {
					if(!cellTable[i, j].empty) {
						Destroy(cellTable[i, j].cellBg);
						Destroy(cellTable[i, j].letter);
					}
				}
			}
			filledWords.Clear();
		}

		/// <summary>
		/// Plays the extra-word sound and records the word both in memory and in saved data.
		/// </summary>
		public void ProcessFoundExtraWord(string checkWord) {
			AudioManager.Instance.PlayAudioEffect("word_extra");

			foundExtraWords.Add(checkWord);

			SaveFoundExtraWords(checkWord);
		}

		/// <summary>
		/// Counts an extra word toward the extra-word level. The level rises only when the
		/// requirement of the current level is reached and ExtraWordRewardedLevel equals
		/// ExtraWordLevel. The final check still uses the level read before the increase: if level
		/// 2 needs 5 words and this is the fifth, the level becomes 3 but the prize animation still
		/// plays against level 2's requirement.
		/// </summary>
		public void ProcessFindExtraWordEnd() {
			UserData.Instance.GetService().LevelExtraWordFound++;
			int extraWordLevel = UserData.Instance.GetService().ExtraWordLevel;
			if(UserData.Instance.GetService().LevelExtraWordFound >= ExtraWordConfig.GetRequiredWord(extraWordLevel)
			   && UserData.Instance.GetService().ExtraWordRewardedLevel == UserData.Instance.GetService().ExtraWordLevel) {
				UserData.Instance.GetService().ExtraWordLevel ++;
			}

			Destroy(extraWordObject, 3f);
			if(!UserData.Instance.GetService().FirstExtraWordTriggered) {
				UserData.Instance.GetService().FirstExtraWordTriggered = true;
			}

			Hashtable hash = new Hashtable();
			// Punches the prize button's scale by 0.16 on x and y for 0.6 s.
			hash.Add("amount", new Vector3(0.16f, 0.16f, 0));
			hash.Add("time", 0.6f);

			iTween.PunchScale(GameSceneUIManager.Instance.prizeBtn, hash);
			if(UserData.Instance.GetService().TutorialProgress == 6) {
				GameSceneUIManager.Instance.prizeBtn.SetActive(true);
			}
			if(UserData.Instance.GetService().LevelExtraWordFound >= ExtraWordConfig.GetRequiredWord(extraWordLevel)) {
				Debug.Log("show reward available");
				AudioManager.Instance.PlayAudioEffect("extra_full");
				GameSceneUIManager.Instance.DisplayPrizeAnim();
			} else {
				GameSceneUIManager.Instance.availableLight.SetActive(false);
			}
		}

		/// <summary>
		/// Entry point for a swiped word. It takes the first matching case in order: a new answer
		/// runs the show code below; an extra word not yet found is recorded and returns; a word
		/// already found as either kind breaks the combo and returns; anything else breaks the
		/// combo for words longer than one letter and returns. Tutorial states can turn down a
		/// correct answer early.
		/// </summary>
		public void CheckAnswer(string checkWord) {
			Debug.Log("check answer for word " + checkWord);
			// Any multi-letter submission resets the single-letter count before the word is
			// checked at all.
			if(checkWord.Length > 1) {
				clickOnlyOneWord = 0;
			}
			if(checkWord == string.Empty) {
				return;
			}

			// This counts every submission equal to the coin word, including repeats, because it
			// runs before the word is checked.
			if(checkWord == levelData.CoinWord) {
				AchievementManager.Instance.AchievementProgressForward(Constants.TypeCoinWordFound, 1);
			}

			if(levelData.Answers.Contains(checkWord) && !filledWords.Contains(checkWord)) {

				// On level 1 with TutorialProgress 0, HOW is rejected and only WHO is accepted.
				// WHO hides the tutorial and shows step two after 1.48 s, and with
				// TutorialProgress 1, HOW finishes the tutorial.
				if(TutorialManager.Instance != null && Tutorial1.Instance != null) {
					if(UserData.Instance.GetService().Level <= 1 && UserData.Instance.GetService().TutorialProgress == 0 && checkWord == "HOW") {
						textPreview.SetWrongColor();
						textPreview.FadeOut();
						LineDrawer.instance.RestoreLetterScales("Error");
						return;
					} else if(UserData.Instance.GetService().Level <= 1 && UserData.Instance.GetService().TutorialProgress == 0 && checkWord == "WHO") {
						Tutorial1.Instance.gameObject.SetActive(false);
						Timer.Schedule (this, 1.48f, delegate {
							Tutorial1.Instance.gameObject.SetActive(true);
							if(Tutorial1.Instance != null) {
								Tutorial1.Instance.ShowStepTwo();
							}
						});

					} else if(UserData.Instance.GetService().Level <= 1 && UserData.Instance.GetService().TutorialProgress == 1 && checkWord == "HOW") {
						TutorialManager.Instance.FinishTutorial();
					}
				}
				// While the daily tutorial exists, only the butterfly's word is accepted; any
				// other answer is shown as wrong.
				if(TutorialDailyGame.Instance != null) {
					if(checkWord != currButterflyWord) {
						textPreview.SetWrongColor();
						textPreview.FadeOut();
						LineDrawer.instance.RestoreLetterScales("Error");
						return;
					} else {
						TutorialDailyGame.Instance.ShowStepTwo();
					}
				}
	
				Debug.Log("right");
				currHit ++;
				GlobalVariables.CurrWrongCombo = 0;
				AchievementManager.Instance.AchievementProgressForward(Constants.TypeWordFound, 1);
			} else if (GameLogic.Instance.collectExtraword && levelData.ExtraWords != null && levelData.ExtraWords.Contains(checkWord) && !foundExtraWords.Contains(checkWord)){
				Debug.Log("Find Extra Word");
				LineDrawer.instance.RestoreLetterScales("Right");
				currHit ++;
				GlobalVariables.CurrWrongCombo = 0;
				AchievementManager.Instance.AchievementProgressForward(Constants.TypeExtraWordFound, 1);

				// When CheckCurrentTutorial(4) is true, the extra word is not recorded yet. It is
				// kept in currCheckWord and the tutorial is shown instead.
				if(!TutorialManager.Instance.CheckCurrentTutorial(4)) {
					textPreview.FadeOut();
					ProcessFoundExtraWord(checkWord);
					textPreview.SetValidColor();
				} else {
					currCheckWord = checkWord;
					textPreview.SetValidColor();
					TutorialManager.Instance.ShowTutorial();
				}
				UserData.Instance.GetService().CurrentHit = currHit;
				return;
			} else if (filledWords.Contains(checkWord) || foundExtraWords.Contains(checkWord)){
				Debug.Log("already found this word");
				AudioManager.Instance.PlayAudioEffect("word_already");
				currHit = 0;
				GlobalVariables.CurrWrongCombo ++;
				LineDrawer.instance.RestoreLetterScales("Exist");
				textPreview.SetExistColor();
				textPreview.FadeOut();

				if(filledWords.Contains(checkWord)) {
					Debug.Log("Found this word!");
					TopCanvasManager.Instance.ShowTip(Constants.TipFoundWord);
				} else if(foundExtraWords.Contains(checkWord)) {
					TopCanvasManager.Instance.ShowTip(Constants.TipFoundExtra);
				}
				UserData.Instance.GetService().CurrentHit = currHit;
				return;
			} else {
				// A single letter does not break the combo and plays no invalid sound. It only
				// adds to the single-letter count below.
				if(checkWord.Length > 1) {
					currHit = 0;
					GlobalVariables.CurrWrongCombo ++;
					textPreview.SetWrongColor();
					AudioManager.Instance.PlayAudioEffect("word_invalid");
				}

				if(!filledWords.Contains(checkWord)) {
					LineDrawer.instance.RestoreLetterScales("Error");
				}

				if(checkWord.Length == 1) {
					clickOnlyOneWord ++;

					if(clickOnlyOneWord == 3) {
						TopCanvasManager.Instance.ShowTip(Constants.TipClickOnlyOne);
						clickOnlyOneWord = 0;
					}
				}

				// Counts multi-letter words whose length matches no answer length. For example,
				// with answers of 3 and 4 letters, three 5-letter swipes outline a random unfilled
				// answer.
				if(!GameLogic.Instance.wordsLength.Contains(checkWord.Length) && checkWord.Length != 1) {
					Debug.Log("You have to swipe the right letters");
					wrongLength ++;

					if(wrongLength == 3) {
						ShowTipRegion();
						wrongLength = 0;
					}
				}
				textPreview.FadeOut();
				UserData.Instance.GetService().CurrentHit = currHit;
				return;
			}

			UserData.Instance.GetService().CurrentHit = currHit;

			// The first and second hits in a row play the normal sound, and the third and later
			// ones play the combo sound.
			if(currHit <= 2) {
				AudioManager.Instance.PlayAudioEffect("word_valid");
			} else {
				AudioManager.Instance.PlayAudioEffect("word_combo");
			}
			int rewardNum = 0;
			// Shows each cell of the answer. A cell still holding a coin star pays
			// GameConfig.LetterCoin and loses the star. Cells whose letter is already active were
			// hinted; every cell is marked filled and animated, and the animating flag keeps a
			// cell from being counted twice while another word's tween is still running on it.
			List<Cell> letters = answerInfo[checkWord];
			for(int i = 0; i < letters.Count; i ++) {
				if(letters[i].coin != null) {
					doRewardCoin(GameConfig.LetterCoin, letters[i], 1);
					Destroy(letters[i].coin);
					letters[i].coin = null;
				}
				if(letters[i].letter.activeSelf) {
					letters[i].filled = true;
					letters[i].letter.SetActive(true);
					if(!letters[i].animating) {
						currentPlayingAnime ++;
						letters[i].animating = true;
					}
					// Passing i staggers each letter's start by BgScaleDelay.
					CellAnimeStart(letters[i], i);
				} else {
					letters[i].filled = true;
					letters[i].letter.SetActive(true);
					if(!letters[i].animating) {
						currentPlayingAnime ++;
						letters[i].animating = true;
					}
					CellAnimeStart(letters[i], i);
					if(letters[i].isCoinLetter) {
						rewardNum += GameConfig.LetterCoin;
					}
				}
			}
			LineDrawer.instance.RestoreLetterScales("Right");
			// Completes any other answer whose cells are now all hinted or filled, counting it as
			// found too. This word's cells are all filled, so CheckAndFillWord skips it, because
			// that needs a hinted cell that is not filled.
			CheckFillWords();
			filledWords.Add(checkWord);
			SaveFillWord(checkWord);
			SaveHints();
			// The word no longer needs hints, so its offset is dropped before the counts are
			// saved.
			hintCount.Remove(checkWord);
			SaveHintCount();
			textPreview.SetAnswerColor();
			textPreview.FadeOut();

			if(GlobalVariables.GameType == Constants.DailyChallenge)
			{
				// When the found word crosses the butterfly's cell, the butterfly counts as
				// delivered even though it was not its own word. If that finished its word,
				// MoveButterfly delivers it.
				if(checkWord != currButterflyWord) {
					List<Cell> cells = answerInfo[checkWord];
					if(cells.Contains(currButterflyCell) && !CheckIfWordFilled(currButterflyWord)) {
						FlyToTop();
					}
				}
				// MoveButterfly either moves the butterfly to the next unshown cell of its word
				// or, if the word is complete, picks a new word.
				MoveButterfly();
			}
			// Input is blocked as soon as every cell is shown. Completion itself waits until the
			// show tweens end, in CellAnimeCallback.
			if(IsAllCellFilled()) {
				TransMaskDlg.Instance.Enable();
			}
			Debug.Log("filledWords.Count " + filledWords.Count);
			Debug.Log("levelData.Answers.Length " + levelData.Answers.Length);
		} 

		/// <summary>
		/// First half of showing a cell: cellBg shrinks to zero with easeInBack after i ×
		/// BgScaleDelay, and then iTween calls CellAnimeEnd on this object with the cell. With 0.24
		/// and 0.04, the third letter (i = 2) finishes shrinking at 0.32 s.
		/// </summary>
		private void CellAnimeStart(Cell cell, int i) {
			Hashtable hash = new Hashtable();
			hash.Add("scale", new Vector3(0f, 0f, 0f));
			hash.Add("time", LetterScaleTime);
			hash.Add("delay", BgScaleDelay * i);
			hash.Add("easeType", iTween.EaseType.easeInBack);
			hash.Add("oncomplete", "CellAnimeEnd");
			hash.Add("oncompletetarget", this.gameObject);
			hash.Add("oncompleteparams", cell);
			iTween.ScaleTo(cell.cellBg, hash);
		}

		/// <summary>
		/// Second half: the letter is set to full scale and full opacity, which clears any hint
		/// alpha, a star effect plays at the cell, and cellBg grows back to 1 before
		/// CellAnimeCallback runs.
		/// </summary>
		private void CellAnimeEnd(Cell cell) {
			cell.letter.transform.localScale = new Vector3(1,1);
			cell.letter.GetComponent<Image>().color = new Color(1, 1, 1, 1);
			ShowWordFoundEffect(cell.cellBg.gameObject.transform.position);
			Hashtable hash = new Hashtable();
			hash.Add("scale", new Vector3(1, 1));
			hash.Add("time", LetterScaleTime);
			hash.Add("easeType", iTween.EaseType.easeOutBack);
			hash.Add("oncomplete", "CellAnimeCallback");
			hash.Add("oncompletetarget", this.gameObject);
			hash.Add("oncompleteparams", cell);
			iTween.ScaleTo(cell.cellBg, hash);
			Debug.Log("Check current current playing anime: " + currentPlayingAnime);
		}

		/// <summary>
		/// Counts a finished show tween down. The cheer appears when the count reaches 2; for a
		/// three-letter word the count goes 3, 2, 1, 0, so the cheer follows the first letter to
		/// finish. Completion is checked only when no tween remains and every cell is shown.
		/// </summary>
		private void CellAnimeCallback(Cell cell) {
			currentPlayingAnime --;
			cell.animating = false;
			if(currentPlayingAnime == 2) {
				ShowCheer();
			}
			if(currentPlayingAnime == 0 && IsAllCellFilled()) {
				Debug.Log("Check game complete.");
				CheckGameComplete();
			}
		}

		/// <summary>
		/// Outlines each cell of one random unfilled answer with a TipRegionBox 5% larger than the
		/// cell, drawn above its siblings and then passed to FadeOut. It needs at least one
		/// unfilled answer.
		/// </summary>
		private void ShowTipRegion() {
			string randomWord = FindRandomUnfilledWord();
			for(int i = 0; i < randomWord.Length; i ++) {
				GameObject region = Instantiate(Resources.Load("Prefabs/UI/Widgets/TipRegionBox")) as GameObject;
				GameObject currCell = answerInfo[randomWord][i].cellBg;
				region.transform.SetParent(currCell.transform, false);
				Vector2 currSize = currCell.GetComponent<RectTransform>().sizeDelta;
				region.GetComponent<RectTransform>().sizeDelta = currSize * 1.05f;
				region.transform.SetAsLastSibling();
				Functions.Instance.FadeOut(region, 5f, 1f, true);
			}
		}

		/// <summary>
		/// Sizes and places the tutorial mask over a word. Distances are world units times 100,
		/// adjusted for the screen's aspect ratio relative to 540 × 960. A word whose ends are
		/// within 0.1 units horizontally is treated as vertical. The mask is centred halfway
		/// between the first and last letters.
		/// </summary>
		private void GetRegion(string word, GameObject region) {
			int startX = answerInfo[word][0].col;
			int startY = answerInfo[word][0].row;
			int endX = answerInfo[word][word.Length - 1].col;
			int endY = answerInfo[word][word.Length - 1].row;
			Debug.Log(startY + ", " + startX);
			Debug.Log(endY + ", " + endX);
			Cell startPos = cellTable[startY, startX];
			Cell endPos = cellTable[endY, endX];
			float heightDif = (startPos.letter.transform.position.y * 100) - (endPos.letter.transform.position.y * 100);
			float regionHeightDif = (heightDif / ( 540f / 960f)) * ((float)Screen.width / (float)Screen.height) ;
			float widthDif = (endPos.letter.transform.position.x * 100) - (startPos.letter.transform.position.x * 100);
			// Example: on a 540 × 960 screen, letters 2 units apart give widthDif 200 and
			// regionWidthDif 200, so the mask is 200 + cellSize wide and centred 1 unit right of
			// the first letter.
			float regionWidthDif = (widthDif / (540f / 960f)) * ((float)Screen.width / (float)Screen.height) ;
			Debug.Log(widthDif + "," + heightDif);
			if((endPos.letter.transform.position.x - startPos.letter.transform.position.x) <= 0.1f) {
				region.GetComponent<RectTransform>().sizeDelta = new Vector2(cellSize, regionHeightDif + cellSize);
			} else {
				region.GetComponent<RectTransform>().sizeDelta = new Vector2(regionWidthDif + cellSize, cellSize);
			}
			region.transform.position = new Vector3(startPos.letter.transform.position.x + widthDif/ 200f, startPos.letter.transform.position.y - heightDif/ 200f + 0.01f);
		}

		/// <summary>
		/// A cell counts as shown when its letter object is active, so hinted cells count too.
		/// Blank positions are ignored.
		/// </summary>
		private bool IsAllCellFilled() {
			bool done = true;
			for(int i = 0; i < cellRow; i ++) {
				for(int j = 0; j < cellCol; j ++) {
					if(!cellTable[i, j].empty && cellTable[i, j].letter.activeSelf == false) {
						done = false;
					}
				}
			}
			return done;
		}

		/// <summary>
		/// Sends the coin reward from the cell's letter to the coin icon. coinNum defaults to 3,
		/// but both calls in this class pass 1.
		/// </summary>
		private void doRewardCoin(int rewardNum, Cell cell, int coinNum = 3) {
			TopCanvasManager.Instance.ShowRewardCoin(cell.letter.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position,
				0f, rewardNum, coinNum);
		}

		/// <summary>
		/// Shows a cheer for combos of 2 or more. currHit 2 to 6 loads CheerWord1 to CheerWord5,
		/// and higher combos reuse CheerWord5. cheerDisplaying stays true for 0.8 s, and the cheer
		/// object is destroyed after 3 s.
		/// </summary>
		public void ShowCheer() {
			Debug.Log("Current combo is: " + currHit);
			if(currHit >= 2) {
				cheerDisplaying = true;
				GameObject cheer = Instantiate(Resources.Load("Prefabs/Game/Cheer"),
					TopCanvasManager.Instance.gameObject.transform) as GameObject;
				Image cheerText = cheer.transform.Find("CheerWord").GetComponent<Image>();
				if(currHit <= 6) {
					Sprite img = Resources.Load<Sprite>(CheerText + (currHit - 1));
					cheerText.sprite = img;
				} else if (currHit > 6) {
					Sprite img = Resources.Load<Sprite>("Textures/GameScene/CheerWord5");
					cheerText.sprite = img;
				}
				cheerText.SetNativeSize();
				cheer.SetActive(true);

				Timer.Schedule (this, 0.8f, delegate {
					cheerDisplaying = false;
				});
				Destroy(cheer, 3f);
			}
		}

		/// <summary>
		/// Ends the level once every cell is shown. It calls GameLogic.OnComplete, disables touch,
		/// and clears extra words and the combo both in memory and in saved data. In daily mode it
		/// also adds the earned beanNum and sets the daily completion flags.
		/// </summary>
		private void CheckGameComplete() {
			if(!IsAllCellFilled()) {
				return;
			}

			GameLogic.Instance.OnComplete();
			GameLogic.Instance.touchEnabled = false;

			foundExtraWords.Clear();
			UserData.Instance.GetService().FoundExtraWords.Clear();
			currHit = 0;
			UserData.Instance.GetService().CurrentHit = 0;

			if(GlobalVariables.GameType == Constants.DailyChallenge) {
				UserData.Instance.GetService().BeanNum += beanNum;
				UserData.Instance.GetService().IfDailyCompleted = true;
				if(!UserData.Instance.GetService().IfFirstDailyGameCompleted) {
					UserData.Instance.GetService().IfFirstDailyGameCompleted = true;
				}
				Functions.Instance.UmengAnalysis("FinishDailyChalange");
			}
		}

		public void HideCellAndShowLetter() {
			
		}

		/// <summary>
		/// Shows one letter. First each answer's offset is moved past leading cells that are
		/// already filled or hinted, stopping at the first unshown one. Normal mode then hints the
		/// word with the smallest offset at that offset, while daily mode always hints the
		/// butterfly's cell. Example: for CAT with C filled and offset 0, the offset becomes 1, A
		/// is hinted, and the offset ends at 2.
		/// </summary>
		public void ShowHint() {
			Debug.Log("show hint hintCount " + hintCount.Count);
			Debug.Log("Current combo is: " + currHit);
			// The keys are copied into a list first so that hintCount can be written inside the
			// loop.
			List<string> hintKeyList = new List<string>(hintCount.Keys);
			foreach(string key in hintKeyList) {
				for(int i = hintCount[key]; i < key.Length; i ++) {
					if(answerInfo[key][i].filled || answerInfo[key][i].hinted) {
						if(hintCount[key] < key.Length) {
							hintCount[key] ++;
						}
					} else {
						break;
					}
				}
			}
			// When no answer remains to hint, nothing happens.
			if(hintCount.Count > 0) {
				if(GlobalVariables.GameType == Constants.NormalGame) {
					// OrderBy is stable, so ties go to the word that comes first in hintCount's
					// enumeration order.
					KeyValuePair<string, int> first = hintCount.OrderBy(kvp => kvp.Value).First();
					Debug.Log("Hint Word " + first.Key + " Hint Offset " + hintCount[first.Key]);
					int currRow = answerInfo[first.Key][hintCount[first.Key]].row;
					int currCol = answerInfo[first.Key][hintCount[first.Key]].col;
					cellTable[currRow, currCol].hinted = true;
					Debug.Log("set hint for " + currRow + currCol);
					hintCount[first.Key] ++;
					cellTable[currRow, currCol].letter.SetActive(true);
					Color temp = cellTable[currRow, currCol].letter.GetComponent<Image>().color;
					temp.a = 0.6f;
					cellTable[currRow, currCol].letter.GetComponent<Image>().color = temp;
					if(cellTable[currRow, currCol].coin != null) {
						Destroy(cellTable[currRow, currCol].coin);
						cellTable[currRow, currCol].coin = null;
					}
					iTween.ScaleTo(cellTable[currRow, currCol].letter, iTween.Hash("speed", 2.8f, "easeType", iTween.EaseType.easeOutBack, "scale", new Vector3(1f, 1f, transform.localScale.z)));
					AudioManager.Instance.PlayAudioEffect("hint");
					if(cellTable[currRow, currCol].isCoinLetter) {
						doRewardCoin(GameConfig.LetterCoin, cellTable[currRow, currCol], 1);
					}
				} else {
					Debug.Log(currButterflyWord);
					// The daily hint goes to the butterfly's current cell, and MoveButterfly runs
					// 0.1 s later through Invoke.
					currButterflyCell = answerInfo[currButterflyWord][currButterflyWordIndex];
					currButterflyCell.hinted = true;
					hintCount[currButterflyWord] ++;
					currButterflyCell.letter.SetActive(true);
					Color temp = currButterflyCell.letter.GetComponent<Image>().color;
					temp.a = 0.6f;
					currButterflyCell.letter.GetComponent<Image>().color = temp;
					iTween.ScaleTo(currButterflyCell.letter, iTween.Hash("speed", 2.8f, "easeType", iTween.EaseType.easeOutBack, "scale", new Vector3(1f, 1f, transform.localScale.z)));
					AudioManager.Instance.PlayAudioEffect("hint");
					Invoke("MoveButterfly", 0.1f);
				}


				// CheckAndFillWord changes hintCount, filledWords and cell flags but never
				// answerInfo, so enumerating answerInfo here is allowed.
				foreach (KeyValuePair<string, List<Cell>> kvp in answerInfo) {
					CheckAndFillWord(kvp);
				}


				SaveHintCount();
				SaveHints();
				if(IsAllCellFilled()) {
					TransMaskDlg.Instance.Enable();
				}
			}
		}

		/// <summary>
		/// Completes a word the player did not swipe. When every cell is hinted or filled and at
		/// least one is hinted but not filled, all its cells become filled, their hints are
		/// cleared, the show animation runs, and the word counts as found, with combo and sound.
		/// Calling it again on the same word does nothing, because no hinted, unfilled cell is
		/// left.
		/// </summary>
		public void CheckAndFillWord(KeyValuePair<string, List<Cell>> word) {
			bool allFilled = true;
			bool anyHint = false;
			for(int i = 0; i < word.Value.Count; i ++) {
				if(!word.Value[i].hinted && !word.Value[i].filled) {
                    allFilled = false;
				}
				if(word.Value[i].hinted && !word.Value[i].filled) {
					anyHint = true;
				}
			}
			if(allFilled && anyHint) {
				Debug.Log("word " + word.Key + " save hint fill word");
				for(int i = 0; i < word.Value.Count; i ++) {
					if(cellTable[word.Value[i].row, word.Value[i].col].coin != null) {
						Destroy(cellTable[word.Value[i].row, word.Value[i].col].coin);
						cellTable[word.Value[i].row, word.Value[i].col].coin = null;
					}
					
					cellTable[word.Value[i].row, word.Value[i].col].filled = true;
					cellTable[word.Value[i].row, word.Value[i].col].letter.SetActive(true);

					cellTable[word.Value[i].row, word.Value[i].col].hinted = false;

					if(!word.Value[i].animating) {
						currentPlayingAnime ++;
						word.Value[i].animating = true;
					}
					// Uses the same staggered tween as a swiped word.
					CellAnimeStart(word.Value[i], i);
					Debug.Log(word.Value[i]);
				}
				
				currHit ++;
				UserData.Instance.GetService().CurrentHit = currHit;
				
				AchievementManager.Instance.AchievementProgressForward(Constants.TypeWordFound, 1);
				if(word.Key == levelData.CoinWord) {
					AchievementManager.Instance.AchievementProgressForward(Constants.TypeCoinWordFound, 1);
				}
				
				if(currHit <= 2) {
					AudioManager.Instance.PlayAudioEffect("word_valid");
				} else {
					AudioManager.Instance.PlayAudioEffect("word_combo");
				}
				// SaveFillWord rewrites the fill map. Both callers save hints and hint counts
				// afterwards.
				filledWords.Add(word.Key);
				SaveFillWord(word.Key);
				hintCount.Remove(word.Key);
			}
		}

		/// <summary>
		/// Spawns the star particle effect at a cell, scaled by cellSize / 100 so that a 100-unit
		/// cell keeps the prefab's scale. It is destroyed after twice the particle duration.
		/// </summary>
		private void ShowWordFoundEffect(Vector3 wordPos) {
			GameObject effect = Instantiate(wordStarEffect, canvas.transform);
			effect.transform.position = wordPos;
			Debug.Log("Letter scale is: " + Pan.Instance.letterScale.x + ", " + Pan.Instance.letterScale.y + ", " + Pan.Instance.letterScale.z);
			Vector3 currScale = effect.transform.localScale;
			effect.transform.localScale = new Vector3(currScale.x * cellSize / 100, currScale.y * cellSize / 100, currScale.z * cellSize / 100);
			Destroy(effect, effect.GetComponent<ParticleSystem>().main.duration * 2f);
		}

		/// <summary>
		/// Passes each answer whose cells are all hinted or filled to CheckAndFillWord, which then
		/// completes only those with a hinted, unfilled cell.
		/// </summary>
		private void CheckFillWords() {
			foreach (KeyValuePair<string, List<Cell>> kvp in answerInfo) {
				bool check = true;
				for(int i = 0; i < kvp.Key.Length; i ++) {
					if(!kvp.Value[i].hinted && !kvp.Value[i].filled) {
						check = false;
					}
				}
				if(check) {
					CheckAndFillWord(kvp);
				}
			}
		}

		/// <summary>
		/// True when every cell of the word is hinted or filled. The word must have an entry in
		/// answerInfo.
		/// </summary>
		private bool CheckIfWordFilled(string word) {
			for(int i = 0; i < word.Length; i ++) {
				if(!answerInfo[word][i].hinted && !answerInfo[word][i].filled) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Picks uniformly among answers not in filledWords. Callers need at least one unfilled
		/// answer to remain.
		/// </summary>
		private string FindRandomUnfilledWord() {
			string result = string.Empty;
			List<string> unfilledWords = new List<string>();
			for(int i = 0; i < levelData.Answers.Length; i ++) {
				string currWord = levelData.Answers[i];
				if(!filledWords.Contains(currWord)) {
					unfilledWords.Add(currWord);
				}
			}
			int randIndex = UnityEngine.Random.Range(0, unfilledWords.Count);
			result = unfilledWords[randIndex];
			Debug.Log("Random Word is: " + result);
			return result;
		}

		/// <summary>
		/// Picks among unfilled answers that already have a shown cell, such as a word crossing a
		/// found one. It returns string.Empty when there is none, which MoveButterfly treats as the
		/// end of the butterfly.
		/// </summary>
		private string FindRandomWordWithAnyBlockFilled() {
			string result = string.Empty;
			List<string> unfilledWords = new List<string>();
			for(int i = 0; i < levelData.Answers.Length; i ++) {
				string currWord = levelData.Answers[i];
				if(!filledWords.Contains(currWord)) {
					for(int j = 0; j < currWord.Length; j ++) {
						if(answerInfo[currWord][j].filled || answerInfo[currWord][j].hinted) {
							unfilledWords.Add(currWord);
							break;
						}
					}
				}
			}
			if(unfilledWords.Count > 0) {
				int randIndex = UnityEngine.Random.Range(0, unfilledWords.Count);
				result = unfilledWords[randIndex];
				Debug.Log("Random Word is: " + result);
			}
			return result;
		}

		/// <summary>
		/// Starts the daily butterfly on a random unfilled answer of at least two letters. The
		/// first letter is hinted at 60% alpha, and the butterfly sits on the second letter (index
		/// 1). The hint offset is not advanced here; ShowHint's skip loop moves past the hinted
		/// first letter. Before the daily tutorial is done, its prefab is spawned and its mask is
		/// fitted over the word.
		/// </summary>
		public void InitButterFly() {
			currButterflyWord = FindRandomUnfilledWord();
			if(!UserData.Instance.GetService().IfDailyTutorialCompleted) {
				GameObject nextTutorial = Instantiate(Resources.Load("Prefabs/UI/Tutorials/TutorialDailyGame")) as GameObject;
				GetRegion(currButterflyWord, TutorialDailyGame.Instance.mask);
			}
			currButterflyWordIndex = 1;
			currButterflyCell = answerInfo[currButterflyWord][currButterflyWordIndex];
			answerInfo[currButterflyWord][0].hinted = true;
			answerInfo[currButterflyWord][0].letter.SetActive(true);
			Color temp = answerInfo[currButterflyWord][0].letter.GetComponent<Image>().color;
			temp.a = 0.6f;
			answerInfo[currButterflyWord][0].letter.GetComponent<Image>().color = temp;
			SaveHintCount();
			SaveHints();
			iTween.ScaleTo(answerInfo[currButterflyWord][0].letter, iTween.Hash("speed", 2.8f, "easeType", iTween.EaseType.easeOutBack, "scale", new Vector3(1f, 1f, transform.localScale.z)));
			butterFly = Instantiate(Resources.Load("Prefabs/Game/Butterfly")) as GameObject;
			Vector3 firstHintPos = answerInfo[currButterflyWord][currButterflyWordIndex].letter.transform.position;
			butterFly.transform.position = new Vector3(firstHintPos.x , firstHintPos.y, -5);
			// Saved so that RecoverButterfly can put the butterfly back after a restore.
			UserData.Instance.GetService().CurrentButterflyWord = currButterflyWord;
			UserData.Instance.GetService().CurrentButterflyWordIndex = currButterflyWordIndex;
		}			

		/// <summary>
		/// Puts the butterfly back on the saved word and index after a daily restore. Unlike
		/// InitButterFly it hints nothing, because the hints come from the saved map.
		/// </summary>
		private void RecoverButterfly() {
			currButterflyWord = UserData.Instance.GetService().CurrentButterflyWord;
			currButterflyWordIndex = UserData.Instance.GetService().CurrentButterflyWordIndex;
			if(!UserData.Instance.GetService().IfDailyTutorialCompleted) {
				GameObject nextTutorial = Instantiate(Resources.Load("Prefabs/UI/Tutorials/TutorialDailyGame")) as GameObject;
				GetRegion(currButterflyWord, TutorialDailyGame.Instance.mask);
			}
			butterFly = Instantiate(Resources.Load("Prefabs/Game/Butterfly")) as GameObject;
			currButterflyCell = answerInfo[currButterflyWord][currButterflyWordIndex];
			Vector3 currPos = answerInfo[currButterflyWord][currButterflyWordIndex].letter.transform.position;
			butterFly.transform.position = new Vector3(currPos.x , currPos.y, -5);
		}

		public void ResetWordRegion() {
			transform.localScale = new Vector3(1,1,1);
		}

		/// <summary>
		/// Keeps the butterfly on the first unshown cell of its word. If the word is complete, the
		/// butterfly is counted, moved to a new word that already has a shown cell, and glides onto
		/// it from half a unit right and below. With no such word the butterfly is destroyed and
		/// the method returns without saving; otherwise the word and index are saved.
		/// </summary>
		public void MoveButterfly() {
			// An empty word means the butterfly is gone, so there is nothing to move.
			if(currButterflyWord == string.Empty) {
				return;
			}
			// FlyToTop has to run before the word changes, because it starts the flying copy at
			// the cell given by currButterflyWord and currButterflyWordIndex.
			if(CheckIfWordFilled(currButterflyWord)) {
				FlyToTop();
				Debug.Log("Get Next Word");
				currButterflyWord = FindRandomWordWithAnyBlockFilled();
				for(int i = 0; i < currButterflyWord.Length; i ++) {
					if(!answerInfo[currButterflyWord][i].hinted && !answerInfo[currButterflyWord][i].filled) {
						currButterflyWordIndex = i;
						currButterflyCell = answerInfo[currButterflyWord][currButterflyWordIndex];
						ButterflyMove();
						Vector3 currPos = currButterflyCell.letter.transform.position;
						butterFly.transform.position = new Vector3(currPos.x + 0.5f , currPos.y - 0.5f, -5);
						Vector3 destPos = new Vector3(currPos.x , currPos.y, -5);
						Hashtable hash = new Hashtable();
						hash.Add("position", destPos);
						hash.Add("speed", 2f);
						hash.Add("oncompletetarget", this.gameObject);
						hash.Add("oncomplete", "ButterflyStop");
						hash.Add("easeType", iTween.EaseType.linear);
						iTween.MoveTo(butterFly, hash);
						break;
					}
				}
				if(currButterflyWord == string.Empty) {
					Destroy(butterFly);
					return;
				}
			} else {
				for(int i = 0; i < currButterflyWord.Length; i ++) {
					if(!answerInfo[currButterflyWord][i].hinted && !answerInfo[currButterflyWord][i].filled) {
						currButterflyWordIndex = i;
						currButterflyCell = answerInfo[currButterflyWord][currButterflyWordIndex];
						Vector3 currPos = currButterflyCell.letter.transform.position;
						Vector3 destPos = new Vector3(currPos.x , currPos.y, -5);
						ButterflyMove();
						Hashtable hash = new Hashtable();
						hash.Add("position", destPos);
						hash.Add("speed", 2f);
						hash.Add("oncompletetarget", this.gameObject);
						hash.Add("oncomplete", "ButterflyStop");
						hash.Add("easeType", iTween.EaseType.linear);
						iTween.MoveTo(butterFly, hash);
						break;
					}
				}
			}
			UserData.Instance.GetService().CurrentButterflyWord = currButterflyWord;
			UserData.Instance.GetService().CurrentButterflyWordIndex = currButterflyWordIndex;
		}

		/// <summary>
		/// Counts a delivered butterfly and sends a copy from its cell to the current end of the
		/// progress bar fill; the resting butterfly is left in place. When the new ButterflyNum
		/// equals an entry of requiredBeans, beanNum becomes that entry's 1-based index. For
		/// example, with requiredBeans {3, 6, 10}, the sixth butterfly gives beanNum 2.
		/// </summary>
		private void FlyToTop() {
			UserData.Instance.GetService().ButterflyNum ++;
			int[] requirements = GameSceneUIManager.Instance.requiredBeans;
			for(int i = requirements.Length - 1; i >= 0; i --) {
				if(UserData.Instance.GetService().ButterflyNum == GameSceneUIManager.Instance.requiredBeans[i]) {
					beanNum = i + 1;
					break;
				}
			}
			GameObject flyButterfly = Instantiate(Resources.Load("Prefabs/Game/Butterfly")) as GameObject;
			Vector3 currPos = answerInfo[currButterflyWord][currButterflyWordIndex].letter.transform.position;
			flyButterfly.transform.position = new Vector3(currPos.x , currPos.y, -5);
			flyButterfly.GetComponent<Animator>().SetBool("moving", true);
			Hashtable hash = new Hashtable();
			float progressBarWidth = fillImg.gameObject.GetComponent<RectTransform>().sizeDelta.x;
			// The target x is the fill's x plus the filled fraction of the bar width divided by
			// 100. For a bar 400 wide at fillAmount 0.5, that is 2 units right of the fill's
			// position.
			Vector3 destPos = new Vector3(progressBarFill.transform.position.x + fillImg.fillAmount * progressBarWidth / 100, progressBarFill.transform.position.y, -5);
			hash.Add("position", destPos);
			hash.Add("isLocal", false);
			hash.Add("oncomplete", "DestroyFlyingButterfly");
			hash.Add("oncompletetarget", this.gameObject);
			hash.Add("oncompleteparams", flyButterfly);
			hash.Add("easeType", iTween.EaseType.linear);
			hash.Add("speed", 6);
			iTween.MoveTo(flyButterfly, hash);
		}

		/// <summary>
		/// iTween callback at the end of the flight. It fires ButterflyFlyComplete, shows a star
		/// effect just right of the landing point for 4 s, and removes the flying copy.
		/// </summary>
		private void DestroyFlyingButterfly(GameObject flyingButterfly) {
			EventManager.Instance.TriggerEvent(Constants.ButterflyFlyComplete);
			GameObject wordStar = Instantiate(this.wordStarEffect, TopCanvasManager.Instance.transform);
			wordStar.transform.position = new Vector3(flyingButterfly.transform.position.x + 0.1f, flyingButterfly.transform.position.y);
			wordStar.transform.localScale = new Vector3(1f, 1f, 1f);
			Destroy(wordStar, 4f);
			Destroy(flyingButterfly);
		}

		/// <summary>
		/// Sets the Animator's moving flag before a MoveTo. ButterflyStop, named as that tween's
		/// oncomplete, clears it again.
		/// </summary>
		private void ButterflyMove() {
			if(butterFly.gameObject != null) {
				butterFly.GetComponent<Animator>().SetBool("moving", true);
			}
		}

		private void ButterflyStop() {
			if(butterFly.gameObject != null) {
				butterFly.GetComponent<Animator>().SetBool("moving", false);
			}
		}
	}
}
