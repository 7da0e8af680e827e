namespace Utilities
{
	/// <summary>
	/// The start's view: the service that refreshes the stored channel while the splash shows.
	/// </summary>
	public class StartupPresenter : BasePresenter
	{
		public interface IView
		{
		}
	}
}
