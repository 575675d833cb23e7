// Stand-in for Unity's UnityEngine.UI and UnityEngine.Assertions: the game imports both and calls nothing in them.
namespace UnityEngine.UI {
    static class Imported {
    }
}

namespace UnityEngine.Assertions {
    static class Imported {
    }
}
