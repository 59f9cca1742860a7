// Stand-in for Unity's object model (not Unity): game objects in a hierarchy, their components,
// Instantiate. The messages and frames are run by Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// Unity overloads == so that a destroyed object equals null; this class keeps plain reference
    /// equality.
    /// </summary>
    public class Object {
        /// <summary>
        /// A component keeps its own name here, apart from its game object's; in Unity,
        /// Component.name is the game object's name.
        /// </summary>
        public string name { get; set; }

        public static T Instantiate<T>(T original,Transform parent) where T : Object {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object,Object>();
            var copy = source.Copy(map);
            // Serialized fields are copied; references into the copied hierarchy point at the copies.
            foreach( var pair in map ) {
                if( !(pair.Key is Component) ) continue;
                foreach( var f in Player.SerializedFields(pair.Key.GetType()) ) {
                    var value = f.GetValue(pair.Key);
                    if( value is Object o && map.ContainsKey(o) ) {
                        value = map[o];
                    } else if( value is Events.UnityEventBase ) {
                        // Each UnityEvent in the copy is new and empty, so no listener carries
                        // over; Unity copies an event's persistent listeners.
                        value = Activator.CreateInstance(value.GetType());
                    }
                    f.SetValue(pair.Value,value);
                }
            }
            copy.transform.SetParent(parent);
            if( copy.activeInHierarchy ) {
                Player.Activate(copy);
            }
            return (T)map[original];
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Player.roots.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name) {
            return Player.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public void SetActive(bool value) {
            if( activeSelf == value ) return;
            var was = activeInHierarchy;
            activeSelf = value;
            if( !was && activeInHierarchy ) {
                Player.Activate(this);
            } else if( was ) {
                Player.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component {
            var c = (T)Activator.CreateInstance(typeof(T));
            c.gameObject = this;
            Player.FillSerialized(c);
            components.Add(c);
            if( activeInHierarchy ) {
                Player.Wake(c);
            }
            return c;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(string type) {
            return components.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type);
        }

        public T GetComponentInParent<T>() {
            for( var t = transform; t != null; t = t.parent ) {
                var c = t.gameObject.GetComponent<T>();
                if( c != null ) return c;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() {
            return Player.Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        // A copy that is not woken yet; map takes each original object to its copy.
        internal GameObject Copy(Dictionary<Object,Object> map) {
            var copy = new GameObject(name) { activeSelf = activeSelf };
            map[this] = copy;
            map[transform] = copy.transform;
            foreach( var c in components.Skip(1) ) {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach( Transform child in transform ) {
                child.gameObject.Copy(map).transform.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object {
        internal bool awoken, enabledCalled, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>() {
            return gameObject.GetComponentInParent<T>();
        }
    }

    public class Transform : Component, IEnumerable {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public void SetParent(Transform p) {
            if( parent != null ) {
                parent.children.Remove(this);
            } else {
                Player.roots.Remove(gameObject);
            }
            parent = p;
            if( p != null ) {
                p.children.Add(this);
            } else {
                Player.roots.Add(gameObject);
            }
        }

        public IEnumerator GetEnumerator() {
            return children.ToList().GetEnumerator();
        }
    }

    public class Behaviour : Component {
        /// <summary>
        /// A plain field: setting it calls no OnEnable or OnDisable, as Unity's enabled property
        /// does.
        /// </summary>
        public bool enabled = true;
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public class MonoBehaviour : Behaviour {
        // Runs to the first yield at once; Player resumes it in the frame.
        public Coroutine StartCoroutine(IEnumerator routine) {
            var co = new Coroutine { owner = this, routine = routine };
            Player.Step(co);
            return co;
        }
    }
}
