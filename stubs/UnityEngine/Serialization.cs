// Stand-in for the Unity engine's serializer: which fields Unity serializes, what a loaded scene
// holds in them (a null [Serializable] class becomes an instance, a null list or array an empty
// one, an unwired object slot the loading scene's component of that type or a blank object),
// Instantiate's deep copy, and JsonUtility with Unity's rules on top of Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Serializer
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly _engine = typeof(Object).Assembly;

        internal static bool IsEngineType(Type t) => t.Assembly == _engine;

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (!_fields.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && !(IsEngineType(t) && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool marked = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
                        if (marked && !f.IsNotSerialized && !f.IsInitOnly && !f.IsLiteral && IsSerializable(f.FieldType, true))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = list.ToArray();
                _fields[type] = fields;
            }
            return fields;
        }

        internal static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (allowCollection && t.IsArray && t.GetArrayRank() == 1)
            {
                return IsSerializable(t.GetElementType(), false);
            }
            if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0], false);
            }
            return IsSerializableClass(t) || (t.IsValueType && IsEngineType(t) && t.IsDefined(typeof(SerializableAttribute), false) == false && t.Namespace == "UnityEngine");
        }

        internal static bool IsSerializableClass(Type t) =>
            t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
            && !typeof(Object).IsAssignableFrom(t) && !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsArray;

        internal static object Create(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // What Unity's serializer gives every serialized field that holds no object reference.
        internal static void FillValues(object target, int depth = 0)
        {
            // Nested [Serializable] classes are filled here only down to depth 7, while Unity's
            // serializer goes down to its depth limit of 10.
            if (target == null || depth > 7)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (t == typeof(string))
                {
                    if (value == null)
                    {
                        f.SetValue(target, "");
                    }
                }
                else if (t.IsArray)
                {
                    if (value == null)
                    {
                        f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                    }
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (value == null)
                    {
                        f.SetValue(target, Activator.CreateInstance(t));
                    }
                }
                else if (IsSerializableClass(t))
                {
                    if (value == null)
                    {
                        value = Create(t);
                        f.SetValue(target, value);
                    }
                    FillValues(value, depth + 1);
                }
            }
        }

        // What a wired scene holds in the object slots that nobody set: see the file's comment.
        internal static void FillReferences(Component c)
        {
            if (c.referencesFilled || IsEngineType(c.GetType()))
            {
                return;
            }
            c.referencesFilled = true;
            FillReferences(c, c, "", 0);
        }

        // Unity loads every serialized reference of a scene or a copy before any Awake runs.
        internal static void FillReferences(GameObject root)
        {
            foreach (GameObject go in Engine.Subtree(root, false).ToList())
            {
                foreach (Component c in go.components.ToList())
                {
                    FillReferences(c);
                }
            }
        }

        private static void FillReferences(Component owner, object target, string path, int depth)
        {
            if (depth > 3)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t))
                {
                    if (ReferenceEquals(f.GetValue(target), null))
                    {
                        // An unset reference here becomes a live object, either the first found
                        // object of a user component type or a new object parented under the
                        // owner's GameObject (inactive for a user type), so a null check on it
                        // fails; in Unity such a field stays unassigned, compares equal to null,
                        // and no object is added to the hierarchy.
                        f.SetValue(target, Blank(owner, t, path + f.Name));
                    }
                }
                else if (IsSerializableClass(t))
                {
                    object value = f.GetValue(target);
                    if (value != null)
                    {
                        FillReferences(owner, value, path + f.Name + ".", depth + 1);
                    }
                }
            }
        }

        private static Object Blank(Component owner, Type t, string name)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (t.IsAbstract && t != typeof(Component))
                {
                    return null;
                }
                if (!IsEngineType(t) && t != typeof(GameObject))
                {
                    Object found = Engine.FindObjects(t, true).FirstOrDefault();
                    if (found != null)
                    {
                        return found;
                    }
                }
                GameObject go = new GameObject(name);
                if (!IsEngineType(t))
                {
                    go.SetActive(false);
                }
                go.transform.SetParent(owner.gameObjectRaw.transform, false);
                if (t == typeof(GameObject))
                {
                    return go;
                }
                if (t == typeof(Transform) || t == typeof(Component))
                {
                    return go.transform;
                }
                return go.GetComponent(t) ?? go.AddComponent(t);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                if (t.IsAbstract)
                {
                    return null;
                }
                ScriptableObject so = ScriptableObject.CreateInstance(t);
                so.name = name;
                return so;
            }
            if (t.IsAbstract || t == typeof(Object))
            {
                return null;
            }
            Object blank = (Object)Create(t);
            blank.name = name;
            return blank;
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> placement)
        {
            if (!Object.Alive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObjectRaw;
            if (source == null)
            {
                Object copy = (Object)Serializer.Create(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>(), false);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root;
            Engine.cloning++;
            try
            {
                root = CopyHierarchy(source, map);
                root.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopyFields(from, pair.Value, map, Serializer.IsEngineType(from.GetType()));
                    }
                }
                if (parent != null)
                {
                    root.transform.SetParent(parent, worldSpace && placement == null);
                }
                if (placement != null)
                {
                    root.transform.position = placement.Item1;
                    root.transform.rotation = placement.Item2;
                }
            }
            finally
            {
                Engine.cloning--;
            }
            Engine.FinishClone(root);
            return map[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActiveRaw(source.activeSelf);
            map[source] = copy;
            Transform st = source.transform, ct = copy.transform;
            map[st] = ct;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            foreach (Component c in source.components.Skip(1))
            {
                if (c.destroyed)
                {
                    continue;
                }
                Component cc = (Component)Serializer.Create(c.GetType());
                cc.gameObjectRaw = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObjectRaw, map);
                childCopy.transform.SetParent(ct, false);
            }
            return copy;
        }

        private static readonly HashSet<string> _skip = new HashSet<string> { "gameObjectRaw", "awoken", "started", "enabledCalled", "destroyed", "_id", "_name" };

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool allFields)
        {
            IEnumerable<FieldInfo> fields = allFields ? AllFields(from.GetType()) : Serializer.SerializedFields(from.GetType());
            foreach (FieldInfo f in fields)
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, 0));
            }
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!_skip.Contains(f.Name) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 7)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), null, map, depth + 1), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, null, map, depth + 1));
                }
                return copy;
            }
            if (value is IDictionary dict)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry e in dict)
                {
                    copy[e.Key] = CopyValue(e.Value, null, map, depth + 1);
                }
                return copy;
            }
            if (Serializer.IsSerializableClass(value.GetType()))
            {
                object copy = Serializer.Create(value.GetType());
                foreach (FieldInfo f in Serializer.SerializedFields(value.GetType()))
                {
                    f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
                }
                return copy;
            }
            return value;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            JToken token = JToken.Parse(json);
            if (!(token is JObject))
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            // Any type is created here, including MonoBehaviour and ScriptableObject types, where
            // Unity's FromJson throws ArgumentException and asks for FromJsonOverwrite instead.
            object target = Serializer.Create(type);
            Populate((JObject)token, target);
            return target;
        }

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            // Write turns a MonoBehaviour or ScriptableObject passed in here into just
            // {"instanceID": n}, and a bare primitive, string, array or list into a bare JSON
            // value or array. Unity's ToJson instead writes a MonoBehaviour's or
            // ScriptableObject's serialized fields, and gives "{}" for a primitive or an array at
            // top level.
            return Write(obj, 0).ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        }

        private static void Populate(JObject json, object target)
        {
            foreach (FieldInfo f in Serializer.SerializedFields(target.GetType()))
            {
                if (json.TryGetValue(f.Name, out JToken token) && !typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    object value = Read(token, f.FieldType, f.GetValue(target));
                    if (value != null || !f.FieldType.IsValueType)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
            Serializer.FillValues(target);
        }

        private static object Read(JToken token, Type type, object existing)
        {
            try
            {
                if (token.Type == JTokenType.Null)
                {
                    return type.IsValueType ? Activator.CreateInstance(type) : (Serializer.IsSerializableClass(type) ? Serializer.Create(type) : null);
                }
                if (type.IsEnum)
                {
                    return token.Type == JTokenType.Integer ? Enum.ToObject(type, token.Value<long>()) : Activator.CreateInstance(type);
                }
                if (type == typeof(string))
                {
                    return token.Type == JTokenType.String ? token.Value<string>() : token.ToString(Formatting.None);
                }
                if (type.IsPrimitive)
                {
                    return token.ToObject(type);
                }
                if (type.IsArray)
                {
                    Type element = type.GetElementType();
                    JToken[] items = token is JArray a ? a.ToArray() : new JToken[0];
                    Array array = Array.CreateInstance(element, items.Length);
                    for (int i = 0; i < items.Length; i++)
                    {
                        array.SetValue(Read(items[i], element, null), i);
                    }
                    return array;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    Type element = type.GetGenericArguments()[0];
                    IList list = (IList)Activator.CreateInstance(type);
                    if (token is JArray a)
                    {
                        foreach (JToken item in a)
                        {
                            list.Add(Read(item, element, null));
                        }
                    }
                    return list;
                }
                if (token is JObject obj && (Serializer.IsSerializableClass(type) || type.IsValueType))
                {
                    object target = existing ?? Serializer.Create(type);
                    foreach (FieldInfo f in Serializer.SerializedFields(type))
                    {
                        if (obj.TryGetValue(f.Name, out JToken sub) && !typeof(Object).IsAssignableFrom(f.FieldType))
                        {
                            f.SetValue(target, Read(sub, f.FieldType, f.GetValue(target)));
                        }
                    }
                    Serializer.FillValues(target);
                    return target;
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException || e is JsonException)
            {
            }
            return existing ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
        }

        private static JToken Write(object value, int depth)
        {
            if (value == null)
            {
                return JValue.CreateNull();
            }
            Type type = value.GetType();
            if (value is Object o)
            {
                return new JObject { ["instanceID"] = o.GetInstanceID() };
            }
            if (type.IsEnum)
            {
                return new JValue(Convert.ToInt64(value));
            }
            if (type.IsPrimitive || value is string)
            {
                return new JValue(value);
            }
            if (value is IList list)
            {
                JArray array = new JArray();
                foreach (object item in list)
                {
                    array.Add(Write(item, depth + 1));
                }
                return array;
            }
            JObject json = new JObject();
            if (depth > 10)
            {
                return json;
            }
            foreach (FieldInfo f in Serializer.SerializedFields(type))
            {
                object fieldValue = f.GetValue(value);
                if (fieldValue == null && f.FieldType == typeof(string))
                {
                    fieldValue = "";
                }
                if (fieldValue == null && (f.FieldType.IsArray || (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))))
                {
                    json[f.Name] = new JArray();
                    continue;
                }
                if (fieldValue == null && Serializer.IsSerializableClass(f.FieldType))
                {
                    fieldValue = Serializer.Create(f.FieldType);
                }
                json[f.Name] = Write(fieldValue, depth + 1);
            }
            return json;
        }
    }
}
