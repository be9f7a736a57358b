// Stand-in for the Unity engine: messages found by name through a class and its bases (private
// included), coroutines with Unity's yield instructions, and invokes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> _cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
        private static readonly Dictionary<MethodInfo, Action<object>> _calls = new Dictionary<MethodInfo, Action<object>>();

        internal static MethodInfo[] Find(Type type, string name)
        {
            if (!_cache.TryGetValue(type, out Dictionary<string, MethodInfo[]> byName))
            {
                byName = new Dictionary<string, MethodInfo[]>();
                _cache[type] = byName;
            }
            if (!byName.TryGetValue(name, out MethodInfo[] methods))
            {
                methods = new MethodInfo[0];
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo[] declared = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
                    if (declared.Length > 0)
                    {
                        methods = declared;
                        break;
                    }
                }
                byName[name] = methods;
            }
            return methods;
        }

        // A compiled call for a parameterless void message, so the frame loop's messages stay cheap.
        private static Action<object> Compiled(MethodInfo method)
        {
            if (!_calls.TryGetValue(method, out Action<object> call))
            {
                ParameterExpression target = Expression.Parameter(typeof(object));
                call = Expression.Lambda<Action<object>>(Expression.Call(Expression.Convert(target, method.DeclaringType), method), target).Compile();
                _calls[method] = call;
            }
            return call;
        }

        // Calls a message if the script has it; exceptions are logged as Unity logs them.
        internal static bool Send(MonoBehaviour target, string name, object value)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            if (methods.Length == 0)
            {
                return false;
            }
            if (value == null && methods.Length == 1 && methods[0].ReturnType == typeof(void) && methods[0].GetParameters().Length == 0)
            {
                try
                {
                    Compiled(methods[0])(target);
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
                return true;
            }
            object result = Invoke(target, methods, value, name);
            if (result is IEnumerator routine && (name == "OnEnable" || name == "Awake" || name == "OnDisable") == false && name != "Start")
            {
                Coroutines.Start(target, routine, null);
            }
            return true;
        }

        internal static object Call(MonoBehaviour target, string name, object value, bool logMissing)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            if (methods.Length == 0)
            {
                if (logMissing)
                {
                    Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                }
                return null;
            }
            return Invoke(target, methods, value, name);
        }

        private static object Invoke(MonoBehaviour target, MethodInfo[] methods, object value, string name)
        {
            MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == (value == null ? 0 : 1))
                ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0)
                ?? methods[0];
            object[] args = new object[0];
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length == 1)
            {
                args = new[] { Convert(value, parameters[0].ParameterType) };
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (Exception e)
            {
                Engine.LogException(e);
                return null;
            }
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return System.Convert.ChangeType(value, type);
            }
            return value;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
            _until = Time.realtimeSinceStartup + time;
        }

        public float waitTime { get; set; }
        public override bool keepWaiting => Time.realtimeSinceStartup < _until - 1e-5f;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int resumeFrame;
        internal float resumeTime = float.MinValue;
        internal bool endOfFrame;
        internal CustomYieldInstruction custom;
        internal Coroutine waitingFor;
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObjectRaw.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            _running.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            object current;
            try
            {
                if (!c.routine.MoveNext())
                {
                    Finish(c);
                    return;
                }
                current = c.routine.Current;
            }
            catch (Exception e)
            {
                Finish(c);
                Engine.LogException(e);
                return;
            }
            c.resumeFrame = Time.frameCount + 1;
            c.resumeTime = float.MinValue;
            c.endOfFrame = false;
            c.custom = null;
            c.waitingFor = null;
            if (current is WaitForSeconds wait)
            {
                c.resumeTime = Time.time + wait.seconds;
            }
            else if (current is WaitForEndOfFrame)
            {
                c.endOfFrame = true;
                c.resumeFrame = Time.frameCount;
            }
            else if (current is CustomYieldInstruction custom)
            {
                c.custom = custom;
            }
            else if (current is Coroutine nested)
            {
                c.waitingFor = nested;
            }
            else if (current is IEnumerator enumerator)
            {
                c.waitingFor = Start(c.owner, enumerator, null);
            }
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            _running.Remove(c);
        }

        internal static void Tick(bool endOfFrame)
        {
            foreach (Coroutine c in _running.ToList())
            {
                if (c.done || c.endOfFrame != endOfFrame || c.resumeFrame > Time.frameCount)
                {
                    continue;
                }
                if (c.resumeTime > Time.time + 1e-5f)
                {
                    continue;
                }
                if (c.custom != null && c.custom.keepWaiting)
                {
                    continue;
                }
                if (c.waitingFor != null && !c.waitingFor.done)
                {
                    continue;
                }
                Advance(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in _running.Where(c => c.owner == (object)owner && c.methodName == methodName).ToList())
            {
                Finish(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in _running.Where(c => c.owner == (object)owner && c.routine == routine).ToList())
            {
                Finish(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == (object)owner)
            {
                Finish(routine);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in _running.Where(c => c.owner == (object)owner).ToList())
            {
                Finish(c);
            }
        }

        internal static void Clear()
        {
            _running.Clear();
        }
    }

    internal static class Invokes
    {
        private class Entry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float time;
            internal float repeat;
        }

        private static readonly List<Entry> _entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
        {
            _entries.Add(new Entry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            _entries.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            _entries.Any(e => e.owner == (object)owner && (method == null || e.method == method));

        internal static void Tick()
        {
            foreach (Entry e in _entries.OrderBy(e => e.time).ToList())
            {
                if (!_entries.Contains(e) || e.time > Time.time + 1e-5f)
                {
                    continue;
                }
                if (e.repeat > 0f)
                {
                    e.time += e.repeat;
                }
                else
                {
                    _entries.Remove(e);
                }
                if (!e.owner.destroyed)
                {
                    // A method that does not exist is skipped silently in this stub, whereas Unity
                    // logs an error when an invoked method cannot be called.
                    Messages.Call(e.owner, e.method, null, false);
                }
            }
        }

        internal static void Clear()
        {
            _entries.Clear();
        }
    }
}
