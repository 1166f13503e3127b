/*
 * Provides two singleton patterns. Singleton<T> builds its one instance eagerly in the static
 * constructor, while SingletonMono<T> finds a scene component lazily through FindObjectOfType and,
 * in Awake, keeps the first claimant and destroys the GameObject of any other.
 */
namespace calvonor {
	using UnityEngine;

    public class Singleton<T> where T : class {
        private static readonly T s_Instance;

        static Singleton() {
            var t = typeof(T);
            // Passing true permits a non-public parameterless constructor on T.
            var instance = System.Activator.CreateInstance(t, true);
            s_Instance = instance as T;
        }

        public static T instance {
            get {
                return s_Instance;
            }
        }
    }

    public class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T> {
        protected static T s_Instance;

        public static T instance {
            get {
                if (s_Instance == null) {
                    s_Instance = (T)FindObjectOfType(typeof(T));
                    if (s_Instance == null) {
                        Debug.LogWarning(typeof(T) + "is nothing");
                    }
                }
                return s_Instance;
            }
        }

        protected void Awake() {
            CheckInstance();
        }

        protected bool CheckInstance() {
            if (s_Instance == null) {
                s_Instance = (T)this;
                // Runs only when Awake finds s_Instance unset; if the getter already found this
                // object, this step is skipped.
                InitializeSingleton();
                return true;
            } else if (instance == this) {
                return true;
            }
            Destroy(this.gameObject);
            return false;
        }

        protected virtual void InitializeSingleton() {
        }
    }
}
