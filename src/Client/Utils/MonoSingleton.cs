/*
 * Lazily provides one shared component of type T: the first read of Instance reuses any object of
 * that type already in the scene, or else creates a GameObject named after the type, attaches T
 * (plus DontDestroyer for a ResourceManager) and invokes its public initialize method by
 * reflection. Later reads return the cached field.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Client.Utils
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(T)) as T;
                    // initialize is invoked only on this creation path; a component found in the
                    // scene does not get it.
                    if (_instance == null)
                    {
                        string className = typeof(T).ToString();
                        GameObject gameObject = new GameObject(className);
                        _instance = Common.AddComponent<T>(gameObject);
                        if (_instance is ResourceManager)
                        {
                            Common.AddComponent<DontDestroyer>(gameObject);
                        }

                        //特殊情况，静态实例化时并不会调用Awake而是由反射调用initialize方法
                        Type type = _instance.GetType();
                        MethodInfo method;
                        method = type.GetMethod("initialize");
                        if (method != null)
                            method.Invoke(_instance, null);
                    }
                }
                return _instance;
            }
        }

        public virtual void initialize() { }
    }
}
