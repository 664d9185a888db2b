// Stand-in for 2D Toolkit's tk2dRuntime.TileMap namespace: hangarScript has `using tk2dRuntime.TileMap;` but uses
// nothing from it, and C# has no empty namespaces, so this marker is all it holds.
namespace tk2dRuntime.TileMap
{
	internal static class TileMapNamespace
	{
	}
}
