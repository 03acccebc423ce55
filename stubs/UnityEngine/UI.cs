// Stand-in for the Unity engine: UI graphics, the event system that tells when the pointer is over
// them, and the scene management namespace that GameManager imports.
using System.Linq;

namespace UnityEngine.UI {
    /// <summary>
    /// Something drawn on the UI canvas; a showing one catches the pointer.
    /// </summary>
    public class Graphic : Component {
    }

    public class Text : Graphic {
        public string text;
    }

    public class Image : Graphic {
        public Color color;
    }
}

namespace UnityEngine.EventSystems {
    public class EventSystem : Component {
        /// <summary>
        /// The scene's event system; the host sets it when it makes one.
        /// </summary>
        public static EventSystem current;

        /// <summary>
        /// True while any UI graphic shows. The pointer's place is not followed: the game's panels
        /// cover the whole board, so any showing panel is under the pointer.
        /// </summary>
        public bool IsPointerOverGameObject() {
            return GameObject.Scene.Any(o => o.activeInHierarchy && o.GetComponent<UI.Graphic>() != null);
        }
    }
}

namespace UnityEngine.SceneManagement {
    /// <summary>
    /// Empty: GameManager imports this namespace and calls nothing in it.
    /// </summary>
    public static class SceneManager {
    }
}
