/*
 * Loads level and daily-challenge puzzles from JSON text assets under Resources into LevelData,
 * and keeps the latest one in the levelData field of a lazily created LevelManager that persists
 * across scenes. CheckWordIndex reads that field, so a level must be loaded before an answer's
 * placement is tested. CheckLevels runs the same loading, letter, placement and word-list checks
 * over every level and logs content errors. The other methods map an overall level number to a
 * chapter using GameConfig chapter sizes, and name today's challenge file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using ElbeLor.Pelnoro.Conf;
using UnityEngine;
using Newtonsoft.Json;

namespace ElbeLor.Pelnoro.Core
{
    [Serializable]
    public class LevelData
    {
        public string BaseLetters;			//	letters to choose
        public string BaseLetterOrder;      //  words to form (subset of base letters)
        /// <summary>
        /// CheckWordIndex treats Row and Col as the height and width of WordMap, so WordMap must
        /// hold at least Row*Col characters, laid out row by row, with a space for each empty cell.
        /// </summary>
        public int Row ;					//	times to drag down 
        public int Col ;					//	times to drag right
        public string[] Answers ;			//	right words
        public string[] ExtraWords;         //  extra words can be formed from baseletter_order
        public string WordMap ;				//	content of puzzle
        public string CoinWord;             //  Each Level will have one coin word
        public int WordCoinNum;             //  Number of coins in coin word
    }

    public class LevelManager : MonoBehaviour {
        private static LevelManager instance = null;
        public LevelData levelData;
		private int[][] structBubbleMap;
		public int structBubbleMapSize ;
		public int activeRow;

		/// <summary>
		/// On first access this creates a GameObject named LevelManager, adds this component and
		/// marks it DontDestroyOnLoad, so the instance and its levelData survive scene loads.
		/// </summary>
		public static LevelManager Instance 
		{
			get 
			{
				if (instance == null) 
				{
					GameObject newLevelManager = new GameObject();
					newLevelManager.name = "LevelManager";
					instance = newLevelManager.AddComponent<LevelManager>();
					DontDestroyOnLoad(newLevelManager);
				} 
				return instance;
			}
		}
			
		void Awake () {
		}

        /// <summary>
        /// A missing asset leaves jsonFile null, so reading .text throws NullReferenceException,
        /// which is caught and returned as null. Only that exception is caught, so a parse error
        /// still propagates.
        /// </summary>
        public LevelData ReadLevelData(int level) {
            string targetFile = "Levels/Level_" + level;
            TextAsset jsonFile = Resources.Load(targetFile) as TextAsset;
            try {
                levelData = JsonUtility.FromJson<LevelData>(jsonFile.text);
            }catch(NullReferenceException exp) {
                levelData = null;
            }
            return levelData;
        }

        /// <summary>
        /// Works like ReadLevelData, but for an asset under Challenges named by the given string.
        /// </summary>
        public LevelData ReadDailyData(string level) {
            Debug.Log("Read Daily Challenge Data" + level);
            string targetFile = "Challenges/" + level;
            TextAsset jsonFile = Resources.Load(targetFile) as TextAsset;
            try {
                levelData = JsonUtility.FromJson<LevelData>(jsonFile.text);
            } catch (NullReferenceException exp) {
                levelData = null;
            }
            return levelData;
        }

        /// <summary>
        /// Consumes one base letter per word letter, so repeated letters need repeated copies, for
        /// example "ADD" fails against "ADE". The word passes only when every letter matched,
        /// whether or not base letters are left over.
        /// </summary>
        bool IsWordFitBaseLetters(string baseStr, string wordStr) {
            Array c = wordStr.ToCharArray();
            ArrayList basecArray = new ArrayList();
            foreach (char charValue in baseStr.ToCharArray()) {
                basecArray.Add(charValue);
            }
            bool pass = true;
            // A missing letter only clears pass. The loop goes on, but that does not change the
            // result.
            foreach (char temp in c) {
                if (basecArray.Contains(temp)) {
                    basecArray.Remove(temp);
                    continue;
                } else {
                    pass = false;
                }
            }
            // Count is never negative, so the two checks below together just return pass.
            if (basecArray.Count > 0 && pass) {
                return true;
            }
            if (basecArray.Count == 0 && pass) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when answerWord is exactly one whole horizontal or vertical run of letters
        /// in levelData.WordMap, bounded by spaces or the grid edge. It needs a non-empty
        /// answerWord because it reads answerWord[0]. Example: with Col 4 and row 0 "CAT ", the run
        /// from j 0 reads "CAT" and matches. If that row held "CATS", "CAT" would not match,
        /// because the run is read to its end before comparing.
        /// </summary>
        public bool CheckWordIndex(string answerWord) {
            for (int i = 0; i < levelData.Row; i++) {
                for (int j = 0; j < levelData.Col; j++) {
                    if (levelData.WordMap[i * levelData.Col + j] == answerWord[0]) {
                        /*
                         * i*levelData.Col+j是起始位置
                         * 检查横向 
                         */
                        if ((j > 0 && levelData.WordMap[i*levelData.Col+j-1]==' ') || j==0) {
                            int right = j + 1;
                            string horiWord = levelData.WordMap[i * levelData.Col + j].ToString();
                            if (right < levelData.Col) {
                                right = j + 1;
                                while (right < levelData.Col) {
                                    if (levelData.WordMap[i * levelData.Col + right] != ' ') {
                                        horiWord = horiWord + levelData.WordMap[i * levelData.Col + right];
                                        right++;
                                        continue;
                                    } else {
                                        break;
                                    }
                                }
                            }
                            if (horiWord == answerWord) {
                                return true;
                            }
                        }
                        // 检查纵向
                        if ((i > 0 && levelData.WordMap[(i - 1) *levelData.Col +j] == ' ') || i==0) {
                            int down = i + 1;
                            string verticalWord = levelData.WordMap[i * levelData.Col + j].ToString();
                            if (down < levelData.Row) {
                                down = i + 1;
                                while (down < levelData.Row) {
                                    if (levelData.WordMap[down * levelData.Col + j] != ' ') {
                                        verticalWord += levelData.WordMap[down * levelData.Col + j];
                                        down++;
                                        continue;
                                    }else {
                                        break;
                                    }
                                }
                            }
                            if (verticalWord == answerWord) {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Both sides are upper-cased before comparing, so "Cat" matches "CAT", unlike the exact
        /// comparisons in CheckWordIndex.
        /// </summary>
        bool IsWordInLib(string[] lib, string word) {
            foreach (string temp in lib) {
                if (temp.ToUpper() == word.ToUpper()) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Development check that only logs problems, each on a "######" line. It checks levels 1 to
        /// TotalLevel; a missing level file throws and ends the run.
        /// </summary>
        public void CheckLevels() {
            // The words asset is read as one word per line, split on '\n' only.
            string targetFile = "words";
            TextAsset jsonFile = Resources.Load(targetFile) as TextAsset;
            string[] words = jsonFile.text.Split('\n');
            for (int i = 1; i <= GameConfig.TotalLevel; i++) {
                Debug.Log("level " + i);
                string levelStr = "Levels/Level_" + i;
                TextAsset levelFile = Resources.Load(levelStr) as TextAsset;
                // This overwrites the shared levelData field, which CheckWordIndex reads in
                // check3. After the loop it holds the last level.
                levelData = JsonUtility.FromJson<LevelData>(levelFile.text);
                /* check1 : word_map contains only chars in base_letters*/
                foreach (char letter in levelData.WordMap) {
                    // Logs once for each offending cell, so a wrong letter that appears three
                    // times gives three lines.
                    if(letter != ' ' && !levelData.BaseLetters.Contains(letter.ToString())) {
                        Debug.Log("######Level " + i + " base letter wrong");
                    }
                }
                /* check2 : every answer is in base_letters*/
                bool containcoinword = false;
                foreach (string answer in levelData.Answers) {
                    if (!IsWordFitBaseLetters(levelData.BaseLetters, answer)) {
                        Debug.Log("######Level " + i + " baseletter " + answer + " not fit");
                    }
                    if (answer == levelData.CoinWord) {
                        containcoinword = true;
                    }
                }
                if (levelData.CoinWord != string.Empty) {
                    if (!containcoinword) {
                        Debug.Log("######Level " + i + "coin word not in answer");
                    }
                }
                /* check3 : answers are in word_map*/
                foreach (string answer in levelData.Answers) {
                    if (!CheckWordIndex(answer)) {
                        Debug.Log("######Level " + i + "can not fill answer");
                    }
                    if (!IsWordInLib(words, answer)) {
                        Debug.Log("######Level " + i + " " + answer + " not in words");
                    }
                    // Extra words are compared exactly, so one that differs from an answer only in
                    // case is not logged.
                    foreach (string extraword in levelData.ExtraWords) {
                        if (extraword == answer) {
                            Debug.Log("######Level " + i + " Extra word contains answer ");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subtracts each chapter's level count in turn until the remainder fits, then returns the
        /// 1-based chapter. With counts 10 and 20, level 25 leaves 15 after the first chapter, and
        /// 15 - 20 &lt;= 0 gives chapter 2. Level 10 gives 1, because 10 - 10 is 0. Past the last
        /// chapter it returns -1.
        /// </summary>
        public int GetChapter(int level) {
            int currentLevel = level;
            for (int i = 0; i < GameConfig.TotalChapter; i++) {
                if ((currentLevel - GameConfig.GetLevelsNum(i)) <= 0) {
                    return i+1;
                }else {
                    currentLevel -= GameConfig.GetLevelsNum(i);
                    continue;
                }
            }
            return -1;
        }

        /// <summary>
        /// Works from the user's saved Level, not from the argument; chapter only bounds the loop,
        /// 0-based and inclusive. With counts 10 and 20 and Level 25, chapter 1 returns 15 (the
        /// position inside the second chapter), while chapter 0 ends the loop and returns 0.
        /// </summary>
        public int GetChapterLevel(int chapter ) {
            int level = UserData.Instance.GetService().Level;
            for (int i = 0; i <= chapter; i++) {
                if ((level - GameConfig.GetLevelsNum(i)) <= 0) {
                    return level;
                }else {
                    level -= GameConfig.GetLevelsNum(i);
                    continue;
                }
            }
            return 0;
        }

        /// <summary>
        /// Uses today's local date as the year followed by month and day padded to two digits, so
        /// month 3 and day 7 add "03" and "07".
        /// </summary>
        public string GetChallengeLevelFileName() {
            string fileName = string.Empty;
            DateTime today = DateTime.Today;
            fileName = today.Year + string.Empty;
            if (today.Month < 10) {
                fileName = fileName + "0" + today.Month;
            } else {
                fileName = fileName + today.Month;
            }
            if (today.Day < 10) {
                fileName = fileName + "0" + today.Day;
            } else {
                fileName = fileName + today.Day;
            }
            return fileName;
        }
    }

}
