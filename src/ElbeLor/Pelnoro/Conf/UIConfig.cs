/*
 * Shared UI values: a design height, sorting orders for base UI and dialogs, and the transition
 * sorting layer.
 */
namespace ElbeLor.Pelnoro.Conf
{
	public static class UIConfig
	{
		public const int DesighHeight = 1920;
		public const int BaseUISortingOrder = 0;
		public const int DialogSortingOrder = 10;
		public const string SortingLayerTransition = "Transition";
	}
}
