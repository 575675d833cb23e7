// Stand-in for Master Audio's namespace DarkTonic.MasterAudio: the game imports it and calls nothing in it, so it holds one placeholder type.
namespace DarkTonic.MasterAudio {
    static class Imported {
    }
}
