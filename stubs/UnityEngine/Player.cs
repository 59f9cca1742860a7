// Stand-in for the Unity player loop (not Unity): the host loads a scene with Load, runs its frames
// with Frame and ends it with Quit; messages are found by name through reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Player {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type,string),MethodInfo> messages = new Dictionary<(Type,string),MethodInfo>();
        static bool live;
        static Action build;
        internal static string pendingScene;

        // Every object of the scene, inactive ones too, parents first.
        public static IEnumerable<GameObject> Objects => roots.ToList().SelectMany(Tree);

        internal static IEnumerable<GameObject> Tree(GameObject g) {
            return new[] { g }.Concat(g.transform.children.ToList().SelectMany(t => Tree(t.gameObject)));
        }

        // Builds the scene, then OnValidate on each component as the editor does, then Awake and
        // OnEnable in hierarchy order.
        public static void Load(Action buildScene) {
            build = buildScene;
            build();
            foreach( var c in Objects.SelectMany(g => g.components).ToList() ) {
                Send(c,"OnValidate");
            }
            live = true;
            foreach( var g in roots.ToList() ) {
                if( g.activeSelf ) Activate(g);
            }
        }

        public static void Frame() {
            Microphone.Advance();
            for( var again = true; again; ) {
                again = false;
                foreach( var c in Enabled().Where(c => !c.started) ) {
                    c.started = again = true;
                    Send(c,"Start");
                }
            }
            foreach( var c in Enabled().Where(c => c.started) ) {
                Send(c,"Update");
            }
            Resume(false);
            foreach( var c in Enabled().Where(c => c.started) ) {
                Send(c,"LateUpdate");
            }
            Resume(true);
            Input.EndFrame();
            if( pendingScene != null ) {
                pendingScene = null;
                Quit();
                Load(build);
                Frame();
            }
        }

        // Unloads the scene: OnDisable and OnDestroy for everything.
        public static void Quit() {
            foreach( var c in Objects.SelectMany(g => g.components).ToList() ) {
                if( c.enabledCalled ) {
                    c.enabledCalled = false;
                    Send(c,"OnDisable");
                }
                if( c.awoken ) Send(c,"OnDestroy");
            }
            roots.Clear();
            coroutines.Clear();
            live = false;
        }

        static IEnumerable<Component> Enabled() {
            return Objects.SelectMany(g => g.components).ToList().Where(c => c.enabledCalled);
        }

        internal static void Activate(GameObject g) {
            foreach( var c in g.components.ToList() ) {
                if( !g.activeInHierarchy ) return;
                Wake(c);
            }
            foreach( Transform child in g.transform ) {
                if( child.gameObject.activeInHierarchy ) Activate(child.gameObject);
            }
        }

        internal static void Wake(Component c) {
            if( !live ) return;
            if( !c.awoken ) {
                c.awoken = true;
                Send(c,"Awake");
            }
            if( !c.enabledCalled && c.gameObject.activeInHierarchy ) {
                c.enabledCalled = true;
                Send(c,"OnEnable");
            }
        }

        internal static void Deactivate(GameObject g) {
            foreach( var c in g.components.ToList() ) {
                if( c.enabledCalled ) {
                    c.enabledCalled = false;
                    Send(c,"OnDisable");
                }
            }
            foreach( Transform child in g.transform ) {
                if( child.gameObject.activeSelf ) Deactivate(child.gameObject);
            }
        }

        static void Send(Component c,string message) {
            var key = (c.GetType(),message);
            if( !messages.TryGetValue(key,out var m) ) {
                for( var t = c.GetType(); m == null && t != typeof(Component); t = t.BaseType ) {
                    m = t.GetMethod(message,BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,null,Type.EmptyTypes,null);
                }
                messages[key] = m;
            }
            try {
                m?.Invoke(c,null);
            } catch( TargetInvocationException e ) {
                // As in Unity, an exception in a message is logged and the frame goes on.
                Debug.LogError(e.InnerException);
            }
        }

        // Coroutines waiting on null (endOfFrame false) or on WaitForEndOfFrame.
        static void Resume(bool endOfFrame) {
            foreach( var co in coroutines.Where(co => (co.routine.Current is WaitForEndOfFrame) == endOfFrame).ToList() ) {
                coroutines.Remove(co);
                if( co.owner.enabledCalled ) Step(co);
            }
        }

        internal static void Step(Coroutine co) {
            if( co.routine.MoveNext() ) coroutines.Add(co);
        }

        // Public fields and [SerializeField] ones, as Unity serializes them.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type) {
            for( var t = type; t != typeof(Component); t = t.BaseType ) {
                foreach( var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) ) {
                    if( f.IsPublic || f.IsDefined(typeof(SerializeField)) ) yield return f;
                }
            }
        }

        // Unity's serializer leaves no serialized string, array or [Serializable] class null.
        internal static void FillSerialized(Component c) {
            foreach( var f in SerializedFields(c.GetType()) ) {
                if( f.GetValue(c) != null ) continue;
                var t = f.FieldType;
                if( t == typeof(string) ) {
                    f.SetValue(c,string.Empty);
                } else if( t.IsArray ) {
                    f.SetValue(c,Array.CreateInstance(t.GetElementType(),0));
                } else if( t.IsDefined(typeof(SerializableAttribute)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null ) {
                    f.SetValue(c,Activator.CreateInstance(t));
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        // The host builds the scene again at the end of the frame.
        public static void LoadScene(string sceneName) {
            // Frame ignores the stored name and reruns the scene last given to Load, unlike Unity,
            // whose LoadScene loads the scene with that name.
            Player.pendingScene = sceneName;
        }
    }
}
