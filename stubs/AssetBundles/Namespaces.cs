// Stand-in for the AssetBundle Manager's namespace AssetBundles: the game imports it and calls nothing in it, so it holds one placeholder type.
namespace AssetBundles {
    static class Imported {
    }
}
