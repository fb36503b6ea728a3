/*
 * Converts objects to and from GameSparks GSData by reflection over each type's public fields,
 * skipping those marked [NonSerialized]. ObjectToGSData writes a "type" entry with the type's
 * namespace-qualified name, plus one entry per non-null field, recursing into nested classes and
 * object lists. GSDataToObject reads "type" back, creates the object with its parameterless
 * constructor, and fills only the fields whose keys are present. Branch order matters in both
 * methods: string is a class, so its check must precede the nested-object branch.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;
using GameSparks.Core;
using System.Linq;
using System.Text;

namespace Game.Backend {
	public static class GSSerializer {

		public static object GSDataToObject (GSData gsData) {
			// Type.GetType with a name lacking an assembly resolves only types in the calling
			// assembly or mscorlib. For any other type it returns null, and CreateInstance then
			// throws.
			Type ourType = Type.GetType (gsData.GetString ("type"));
			object result = Activator.CreateInstance (ourType);
			var fields = ourType.GetFields ();
			foreach (FieldInfo fieldInfo in fields) {
				if (!fieldInfo.IsNotSerialized) {
					// A missing key leaves the field as the constructor set it, so partial data
					// keeps its defaults.
					if (!gsData.ContainsKey (fieldInfo.Name))
						continue;
					if (fieldInfo.FieldType == typeof (string)) {
						fieldInfo.SetValue (result, gsData.GetString (fieldInfo.Name));
					} else if (fieldInfo.FieldType == typeof (int)) {
						fieldInfo.SetValue (result, (int) gsData.GetNumber (fieldInfo.Name));
					} else if (fieldInfo.FieldType == typeof (float)) {
						fieldInfo.SetValue (result, (float) gsData.GetFloat (fieldInfo.Name));
					} else if (fieldInfo.FieldType == typeof (bool)) {
						fieldInfo.SetValue (result, gsData.GetBoolean (fieldInfo.Name));
					} else if (fieldInfo.FieldType == typeof (DateTime)) {
						fieldInfo.SetValue (result, gsData.GetDate (fieldInfo.Name));
					} else if (fieldInfo.FieldType == typeof (List<string>) || fieldInfo.FieldType == typeof (string[])) {
						// For string[], the list is copied into a List first and then turned into
						// an array; the int and float branches below work the same way.
						fieldInfo.SetValue (result, (fieldInfo.FieldType == typeof (List<string>)) ? 
							(object) new List<string> (gsData.GetStringList (fieldInfo.Name)) : 
							(object) new List<string> (gsData.GetStringList (fieldInfo.Name)).ToArray ());
					} else if (fieldInfo.FieldType == typeof (List<int>) || fieldInfo.FieldType == typeof (int[])) {
						fieldInfo.SetValue (result, (fieldInfo.FieldType == typeof (List<int>)) ? 
							(object) new List<int> (gsData.GetIntList (fieldInfo.Name)) : 
							(object) new List<int> (gsData.GetIntList (fieldInfo.Name)).ToArray ());
					} else if (fieldInfo.FieldType == typeof (List<float>) || fieldInfo.FieldType == typeof (float[])) {
						fieldInfo.SetValue (result, (fieldInfo.FieldType == typeof (List<float>)) ? 
							(object) new List<float> (gsData.GetFloatList (fieldInfo.Name)) : 
							(object) new List<float> (gsData.GetFloatList (fieldInfo.Name)).ToArray ());
					} else if (fieldInfo.FieldType.IsClass && !fieldInfo.FieldType.IsGenericType && !fieldInfo.FieldType.IsArray) {
						fieldInfo.SetValue (result, GSDataToObject (gsData.GetGSData (fieldInfo.Name)));
					} else if (!fieldInfo.FieldType.IsArray && typeof (IList).IsAssignableFrom (fieldInfo.FieldType)) {
						var list = (Activator.CreateInstance (fieldInfo.FieldType) as IList);
						foreach (var item in gsData.GetGSDataList (fieldInfo.Name)) {
							var localObject = GSDataToObject (item);
							list.Add (localObject);
						}
						fieldInfo.SetValue (result, list);
					} else if (fieldInfo.FieldType.IsArray) {
						var list = gsData.GetGSDataList (fieldInfo.Name);
						// Elements are decoded into object[] first. Array.Copy then casts each one
						// into the typed array and throws InvalidCastException if any does not
						// fit.
						var ret = Array.CreateInstance (fieldInfo.FieldType.GetElementType (), list.Count);
						object[] arr = new object[list.Count];
						for (int i = 0; i < list.Count; i++) {
							arr[i] = GSDataToObject (list[i]);
						}
						Array.Copy (arr, ret, arr.Length);
						fieldInfo.SetValue (result, ret);
					}
				}
			}

			return result;
		}

		public static GSRequestData ObjectToGSData (object obj) {
			var resultData = new GSRequestData ();
			resultData.AddString ("type", obj.GetType ().ToString ());

			var fields = obj.GetType ().GetFields ();
			foreach (FieldInfo fieldInfo in fields) {
				if (!fieldInfo.IsNotSerialized) {
					// Null fields are left out, so after a round trip they hold whatever the
					// constructor sets.
					if (fieldInfo.GetValue (obj) == null)
						continue;
					if (fieldInfo.FieldType == typeof (string)) {
						resultData.AddString (fieldInfo.Name, fieldInfo.GetValue (obj).ToString ());
					} else if (fieldInfo.FieldType == typeof (bool)) {
						resultData.AddBoolean (fieldInfo.Name, bool.Parse (fieldInfo.GetValue (obj).ToString ()));
					} else if (fieldInfo.FieldType == typeof (int)) {
						resultData.AddNumber (fieldInfo.Name, Convert.ToInt32 (fieldInfo.GetValue (obj)));
					} else if (fieldInfo.FieldType == typeof (DateTime)) {
						resultData.AddDate (fieldInfo.Name, (DateTime) fieldInfo.GetValue (obj));
					} else if (fieldInfo.FieldType == typeof (float) || fieldInfo.GetValue (obj).GetType () == typeof (double)) {
						resultData.AddNumber (fieldInfo.Name, double.Parse (fieldInfo.GetValue (obj).ToString ()));
					} else if (fieldInfo.FieldType == typeof (List<string>) || fieldInfo.GetValue (obj).GetType () == typeof (string[])) {
						resultData.AddStringList (fieldInfo.Name, fieldInfo.FieldType == typeof (List<string>) ? fieldInfo.GetValue (obj) as List<string> : new List<string> (fieldInfo.GetValue (obj) as string[]));
					} else if (fieldInfo.FieldType == typeof (List<int>) || fieldInfo.GetValue (obj).GetType () == typeof (int[])) {
						resultData.AddNumberList (fieldInfo.Name, fieldInfo.FieldType == typeof (List<int>) ? fieldInfo.GetValue (obj) as List<int> : new List<int> (fieldInfo.GetValue (obj) as int[]));
					} else if (fieldInfo.FieldType == typeof (List<float>) || fieldInfo.GetValue (obj).GetType () == typeof (float[])) {
						resultData.AddNumberList (fieldInfo.Name, fieldInfo.FieldType == typeof (List<float>) ? fieldInfo.GetValue (obj) as List<float> : new List<float> (fieldInfo.GetValue (obj) as float[]));
					} else if (fieldInfo.FieldType.IsClass && !fieldInfo.FieldType.IsGenericType && !fieldInfo.FieldType.IsArray) {
						// The nested object's "type" comes from its runtime class, which may be a
						// subclass of the declared field type.
						resultData.AddObject (fieldInfo.Name, ObjectToGSData (fieldInfo.GetValue (obj)));
					} else if ((fieldInfo.FieldType.IsGenericType && fieldInfo.FieldType.GetGenericTypeDefinition () == typeof (List<>)) || fieldInfo.FieldType.IsArray) {
						var localList = new List<GSData> ();
						var objectList = (fieldInfo.GetValue (obj) as IList);
						foreach (var item in objectList) {
							localList.Add (ObjectToGSData (item));
						}
						resultData.AddObjectList (fieldInfo.Name, localList);
					}
				}
			}
			return resultData;
		}
	}
}
