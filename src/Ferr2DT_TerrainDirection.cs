/// <summary>
/// This enummerator contains the four directions, used create mesh in four ways.
/// </summary>
public enum Ferr2DT_TerrainDirection
{
	/// <summary>
	/// This mean the terrain will go like it was a traditional, horizontal, platform game land.
	/// That is, the top part is the surface and players can walk over.
	/// </summary>
	Top,
	
	/// <summary>
	/// This mean the terrain will be vertical, where right side is a surface to walk,
	/// or a ceiling (Like an L leteer).
	/// </summary>
	Left,
	
	/// <summary>
	/// This mean the terrain will be vertical, where left side is a surface to walk,
	/// or a ceiling (Like an reverse L leteer).
	/// </summary>
	Right,
	
	/// <summary>
	/// This mean the terrain will be horizontal, where bottom is a surface to walk,
	/// or a ceiling (Like an U leteer).
	/// </summary>
	Bottom,
	
	/// <summary>
	/// This mean the terrain won't generate surface meshes (like floors, walls, slopes).
	/// Usefull for background or when using the Decorator directly.
	/// </summary>
	None = 100
}
