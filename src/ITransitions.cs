/// <summary>
/// Declares hide and unhide calls, each also offered in an instant form.
/// </summary>
public interface ITransitions
{
	void Hide();
	void Unhide();
	void InstantHide();
	void InstantUnhide();
}
