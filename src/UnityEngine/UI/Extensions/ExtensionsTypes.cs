/*
 * Declares the shared UI extension enums for search, gradient, navigation and resolution modes,
 * plus the box-selection and scroll-snap interfaces.
 */
namespace UnityEngine.UI.Extensions {
	public enum AutoCompleteSearchType {
		ArraySort = 0,
		Linq = 1,
	}

	public enum GradientDir {
		Vertical = 0,
		Horizontal = 1,
		DiagonalLeftToRight = 2,
		DiagonalRightToLeft = 3,
	}

	public enum GradientMode {
		Global = 0,
		Local = 1,
	}

	public interface IBoxSelectable {
		bool selected { get; set; }
		bool preSelected { get; set; }
		Transform transform { get; }
	}

	/// <summary>
	/// Internal, so only code in the same assembly can implement or call it.
	/// </summary>
	internal interface IScrollSnap {
		void ChangePage(int page);
		void SetLerp(bool value);
		int CurrentPage();
		void StartScreenChange();
	}

	public enum NavigationMode {
		Auto = 0,
		Manual = 1,
	}

	public enum ResolutionMode {
		None = 0,
		PerSegment = 1,
		PerLine = 2,
	}
}
