/*
 * Plain-class version of MonoSingleton: the first read of Instance builds T through its
 * parameterless constructor, invokes its public initialize method by reflection when one exists,
 * and caches the object in a static field that later reads return.
 */
using System;
using System.Reflection;

namespace Client.Utils
{
    /// <summary>
    /// 让类成为单例
    /// 必须提供一个没有参数的构造方法
    /// 利用构造方法通过反射调用initialize方法
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Singleton<T> where T : new()
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                    Type type = _instance.GetType();
                    MethodInfo method;
                    method = type.GetMethod("initialize");
                    if (method != null)
                        method.Invoke(_instance, null);
                }
                return _instance;
            }
        }

        public virtual void initialize() { }
    }
}
