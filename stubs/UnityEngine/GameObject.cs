// Stand-in for the Unity engine: a scene object that holds components, can be shown or hidden,
// and takes the engine messages (Awake, Start, Update, mouse events) that the host sends.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// An object of the scene. Every object made is kept in Scene until the host loads a new scene.
    /// </summary>
    public class GameObject {
        /// <summary>
        /// The loaded scene's objects in the order they were made; the host clears it to load anew.
        /// </summary>
        public static readonly List<GameObject> Scene = new List<GameObject>();

        private readonly List<Component> components = new List<Component>();

        public string name;
        public Transform transform;
        public bool activeSelf = true;

        /// <summary>
        /// Active only when the object and all its parents are switched on, as Unity counts it.
        /// </summary>
        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Scene.Add(this);
        }

        public void SetActive(bool value) {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Calls the named method, private ones included, on each behaviour of an active object,
        /// as Unity's SendMessage does; behaviours without it are passed over.
        /// </summary>
        public void SendMessage(string methodName) {
            if (!activeInHierarchy) {
                return;
            }
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
                MethodInfo method = behaviour.GetType().GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes);
                method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }
    }
}
