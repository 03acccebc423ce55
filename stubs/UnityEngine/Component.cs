// Stand-in for the Unity engine: the components that the scripts put on or read from objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// A part of one GameObject.
    /// </summary>
    public class Component {
        public GameObject gameObject;

        public string name {
            get { return gameObject.name; }
        }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// Place, turn and parent of an object.
    /// </summary>
    public class Transform : Component {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 position;
        public Quaternion rotation;

        public Transform parent {
            get { return parentTransform; }
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// A direct child by name, or null.
        /// </summary>
        public Transform Find(string name) {
            return children.FirstOrDefault(child => child.name == name);
        }
    }

    /// <summary>
    /// A script on an object; the engine calls its Awake, Start, Update and mouse methods.
    /// </summary>
    public class MonoBehaviour : Component {
        /// <summary>
        /// A copy of original named as it plus "(Clone)", active as it is, at the given place.
        /// </summary>
        public static object Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.activeSelf = original.activeSelf;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        /// <summary>
        /// The T components on the scene's active objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() {
            return GameObject.Scene.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>())
                .Where(c => c != null).ToArray();
        }
    }

    /// <summary>
    /// Draws an object with one material.
    /// </summary>
    public class Renderer : Component {
        public Material material = new Material();
    }

    public class Material {
        public Color color;
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class HideInInspectorAttribute : System.Attribute {
    }
}
