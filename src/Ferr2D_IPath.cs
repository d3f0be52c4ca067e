/// <summary>
/// This interface declares methods to modify custom instances of path or spline data, which
/// can then be processed into geometry using <see cref="Ferr2DT_PathTerrain"/>.
/// </summary>
public interface Ferr2D_IPath
{
	/// <summary>
	/// This gets called when the path itself is modified or if a dependent value changes. This
	/// will only be used when doing a full rebuild, otherwise modification will be tracked using
	/// <see cref="Ferr.IBlendPaintable"/> update modes.
	/// </summary>
	/// <param name="aFullRebuild">Whether the terrain is doing a full rebuild (eg: Editor, or detecting changes to path)</param>
	void Build(bool aFullRebuild);
}
