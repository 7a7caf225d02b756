namespace ElbeLor.Pelnoro.Core
{
	/// <summary>
	/// Tuning values for the grid animations, and development overrides (off by default).
	/// </summary>
	public class TestConfig
	{
		public static TestConfig Instance = new TestConfig();

		// cells growing in, then dropping out at the end of a level (seconds, world units)
		public float InTime = 0.3f;
		public float InRowIntervation = 0.05f;
		public float InColIntervation = 0.03f;
		public float OutDest = -15f;
		public float OutRowIntervation = 0.05f;
		public float OutColIntervation = 0.03f;
		public float OutAcceler = 0.1f;

		// overrides: level and coin apply when above 1 and 0, ExtraWord when above 0
		public int level = 1;
		public int coin;
		public int ExtraWord;
		public bool CheckLevel;		// solve levels by repeated hints
		public bool TestLevel;		// show the test-level button
		public bool Silence;
	}
}
