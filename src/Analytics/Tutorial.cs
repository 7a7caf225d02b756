namespace Analytics
{
	public static class Tutorial
	{
		/// <summary>
		/// The tutorials' names under TutorialManager.
		/// </summary>
		public static class Phase
		{
			public const int FirstHint = 2;
		}
	}
}
