/// <summary>
/// These arew the different ways the mesh can be processed using the top decks.
/// </summary>
public enum Ferr2DT_FillMode
{
	/// <summary>
	/// This mean it'll connect the first and last points with another two deck drawings,
	/// thus creating a closed fill, like a spline.
	/// </summary>
	Closed,
	
	/// <summary>
	/// This will build the topdeck around the first two and last two vertices, which is
	/// useful for open ended meshes using normals and thickness.
	/// </summary>
	Skirt,
	
	/// <summary>
	/// This will generate no top deck automatically.
	/// </summary>
	None,
	
	/// <summary>
	/// Like <see cref="Closed"/>, this will build the topdeck around the first two and last two
	/// vertices, but insted in reverse order, which is useful only for some cases of
	/// normal-built meshes.
	/// </summary>
	InvertedClosed,
	
	/// <summary>
	/// Like <see cref="Closed"/> this will connect the first and last points with another two
	/// deck drawings, thus creating a closed fill, like a spline. But unlike it, this will
	/// not build other side (bottom) of the mesh, generating closed fill but only on the
	/// top.
	/// </summary>
	FillOnlyClosed,
	
	/// <summary>
	/// Like <see cref="Skirt"/>, this will build the topdeck around the first two and last two
	/// vertices, but unlike it, this will not build other side (bottom) of the mesh,
	/// generating an open fill but only on the top.
	/// </summary>
	FillOnlySkirt
}
