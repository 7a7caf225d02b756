using System.Collections.Generic;

namespace ElbeLor.Pelnoro.Conf
{
	public static class ExtraWordConfig
	{
		public static SortedDictionary<int, int> RequiredWords;

		/// <summary>
		/// Extra words needed to fill the prize at this prize level; levels past the table keep
		/// the last row's number.
		/// </summary>
		public static int GetRequiredWord(int level)
		{
			int required = 0;
			foreach (KeyValuePair<int, int> row in RequiredWords) {
				if (row.Key > level) {
					break;
				}
				required = row.Value;
			}
			return required;
		}
	}
}
