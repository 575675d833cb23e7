// Stand-in for DOTween's sub-namespaces: many game files import these and use nothing in them, so each holds one placeholder type.
namespace DG.Tweening.Plugins {
    static class Imported {
    }
}

namespace DG.Tweening.Plugins.Options {
    static class Imported {
    }
}

namespace DG.Tweening.Core {
    static class Imported {
    }
}

namespace DG.Tweening.Core.Enums {
    static class Imported {
    }
}

namespace DG.Tweening.Core.Easing {
    static class Imported {
    }
}
