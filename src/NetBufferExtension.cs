/*
 * Extends Lidgren's NetBuffer with symmetric write and read helpers for boxed values, enums,
 * DateTime, TimeSpan, BSON or JSON objects, IMessage instances, and collections and dictionaries
 * of all of these, including delta forms. Boxed values are dispatched through four reflection
 * tables that the static constructor fills once and that are only read afterwards. Except for
 * ObjectWrapper, nothing on the wire records a type. Each Read call must therefore use the same
 * types, in the same order, as the matching Write call. Every collection or dictionary is prefixed
 * with a UInt16 count, so more than 65535 items throws before anything is written.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lidgren.Network;
using Newtonsoft.Json;
using UnityEngine;

namespace Gravity {
	public static partial class NetBufferExtension {
		/// <summary>
		/// Maps a return type to a parameterless public NetIncomingMessage Read method returning
		/// that type, for example typeof(int) to ReadInt32.
		/// </summary>
		private static readonly Dictionary<Type,MethodInfo> readMethods;
		/// <summary>
		/// Maps a parameter type to the public single-argument NetOutgoingMessage Write overload
		/// that takes it.
		/// </summary>
		private static readonly Dictionary<Type, MethodInfo> writeMethods;
		/// <summary>
		/// Maps a return type to a public static ReadX(NetBuffer) method of this class; in this
		/// part that covers ObjectWrapper, DateTime and TimeSpan.
		/// </summary>
		private static readonly Dictionary<Type,MethodInfo> readExtensionMethods;
		/// <summary>
		/// Maps the second parameter type of a public static Write(NetBuffer, X) method of this
		/// class to that method.
		/// </summary>
		private static readonly Dictionary<Type, MethodInfo> writeExtensionMethods;

		static NetBufferExtension() {
			readMethods = new Dictionary<Type,MethodInfo>();
			var netIncomingMessageMethods = typeof(NetIncomingMessage).GetMethods(BindingFlags.Public | BindingFlags.Instance);
			foreach (var method in netIncomingMessageMethods) {
				// The suffix after "Read" must equal the return type's CLR name, so ReadInt32
				// returning Int32 qualifies, while ReadBytes(int) is excluded because it takes a
				// parameter. If two methods share a return type, the later one in the loop
				// replaces the earlier.
				if (method.GetParameters().Length == 0 && method.Name.StartsWith("Read",StringComparison.CurrentCulture) && method.Name.Substring(4) == method.ReturnType.Name) {
					readMethods[method.ReturnType] = method;
				}
			}

			writeMethods = new Dictionary<Type, MethodInfo>();
			var netOutgoingMessageMethods = typeof(NetOutgoingMessage).GetMethods(BindingFlags.Public | BindingFlags.Instance);
			foreach (var method in netOutgoingMessageMethods) {
				// Every one-parameter Write overload, including inherited ones, is keyed by its
				// exact parameter type, so Write(float) is found only for a boxed Single.
				if (method.Name.Equals("Write",StringComparison.CurrentCulture)) {
					var parameters = method.GetParameters();
					if (parameters.Length == 1) {
						writeMethods[parameters[0].ParameterType] = method;
					}
				}
			}

			var extensionMethods = typeof(NetBufferExtension);
			readExtensionMethods = new Dictionary<Type, MethodInfo>();
			netIncomingMessageMethods = extensionMethods.GetMethods(BindingFlags.Public | BindingFlags.Static);
			foreach (var method in netIncomingMessageMethods) {
				var parameters = method.GetParameters();
				// Generic helpers such as ReadObject<T> fail the name test because their return
				// type's Name is "T" or "ICollection`1", not the method suffix. ReadEnum is
				// private and so is never picked up.
				if (parameters.Length == 1 && parameters[0].ParameterType == typeof(NetBuffer) && method.Name.StartsWith("Read",StringComparison.CurrentCulture) && method.Name.Substring(4) == method.ReturnType.Name) {
					readExtensionMethods[method.ReturnType] = method;
				}
			}

			writeExtensionMethods = new Dictionary<Type, MethodInfo>();
			netIncomingMessageMethods = extensionMethods.GetMethods(BindingFlags.Public | BindingFlags.Static);
			foreach (var method in netIncomingMessageMethods) {
				if (method.Name.Equals("Write",StringComparison.CurrentCulture)) {
					var parameters = method.GetParameters();
					// Picks up the Write(this NetBuffer, X) extensions below, for example X =
					// DateTime. Differently named writers such as WriteMessage are skipped.
					if (parameters.Length == 2 && parameters[0].ParameterType == typeof(NetBuffer)) {
						writeExtensionMethods[parameters[1].ParameterType] = method;
					}
				}
			}
		}

		/// <summary>
		/// True only when one table pair, either the built-in pair or the extension pair, has both
		/// a writer and a reader for the exact type. Enums are not listed here, even though
		/// WriteBoxedObject accepts them.
		/// </summary>
		public static bool IsSerializableType(Type type) {
			if (writeMethods.ContainsKey(type) && readMethods.ContainsKey(type)) {
				return true;
			}
			if (writeExtensionMethods.ContainsKey(type) && readExtensionMethods.ContainsKey(type)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Writes a UInt16 byte length followed by the BSON bytes. A null result is written as
		/// length 0, so an empty payload also reads back as null in LoadBson.
		/// </summary>
		private static void WriteBson(NetBuffer buffer,object obj) {
			var data = JsonExtension.ToBson(obj);
			if (data == null) {
				buffer.Write((ushort)0);
			}
			else {
				// The length prefix is 16 bits, so payloads over 65535 bytes cannot be
				// represented.
				if (data.Length > ushort.MaxValue) {
					throw new ArgumentException("Object exceed max size");
				}
				buffer.Write((ushort)data.Length);
				buffer.Write(data);
			}
		}

		/// <summary>
		/// Reverses WriteBson: a length of 0 yields null, otherwise exactly that many bytes are
		/// consumed.
		/// </summary>
		private static byte[] LoadBson(NetBuffer buffer) {
			var length = buffer.ReadUInt16();
			if (length == 0) {
				return null;
			}
			var bson = buffer.ReadBytes(length);
			return bson;
		}

		/// <summary>
		/// Writes "FullName, AssemblySimpleName" followed by the JSON text, so the reader can
		/// resolve the concrete runtime type. wrapper.obj must not be null, since GetType is called
		/// on it.
		/// </summary>
		public static void Write(this NetBuffer buffer,ObjectWrapper wrapper) {
			var type = wrapper.obj.GetType();
			var typeName = string.Format("{0}, {1}",type.FullName, type.Assembly.GetName().Name);
			buffer.Write(typeName);

			var objJson = JsonExtension.ToJson(wrapper.obj);
			buffer.Write(objJson);
		}

		public static ObjectWrapper ReadObjectWrapper(this NetBuffer buffer) {
			var typeName = buffer.ReadString();
			// Type.GetType returns null when the name cannot be resolved. The JSON string is still
			// read so the buffer position stays aligned.
			var type = Type.GetType(typeName);
			var objJson = buffer.ReadString();
			// A resolved type is rejected unless it is in the serializable tables, or it is a
			// non-generic type from the same assembly as ObjectWrapper. An unresolved (null) type
			// passes straight through to FromJson.
			if (type != null && !IsSerializableType(type) && (type.Assembly != typeof(ObjectWrapper).Assembly || type.IsGenericType)) {
				throw new ArgumentException("Type not allowed " + typeName);
			}
			var obj = JsonExtension.FromJson(objJson, type);
			var wrapper = new ObjectWrapper(obj);
			return wrapper;
		}

		private static void WriteEnum(this NetBuffer buffer,object value) {
			// Enums travel as Int32. Convert.ToInt32 throws OverflowException for a value outside
			// Int32, which can happen with a long-backed enum.
			var intValue = Convert.ToInt32(value);
			buffer.Write(intValue);
		}

		/// <summary>
		/// Returns a boxed Int32, not the enum type. Callers receive the numeric value.
		/// </summary>
		private static object ReadEnum(this NetBuffer buffer) {
			var intValue = buffer.ReadInt32();
			return intValue;
		}

		/// <summary>
		/// Lookup uses the exact runtime type: enums first, then the built-in Write overloads, then
		/// this class's extension writers. value must not be null.
		/// </summary>
		public static void WriteBoxedObject(this NetBuffer buffer,object value) {
			var type = value.GetType();

			if (type.IsEnum) {
				WriteEnum(buffer, value);
				return;
			}

			MethodInfo method;
			if (writeMethods.TryGetValue(type,out method)) {
				// Built-in writers are instance methods, so the buffer is the invocation target.
				// Extension writers are static and take the buffer as their first argument.
				var result = method.Invoke(buffer, new[] {value});
			}
			else if (writeExtensionMethods.TryGetValue(type,out method)) {
				var result = method.Invoke(null, new[] {buffer,value});
			}
			else {
				throw new ArgumentException("Failed to find write method for type " + type);
			}
		}

		/// <summary>
		/// The caller supplies the type, because WriteBoxedObject records none. Reading with a
		/// different type than was written silently misreads the following bytes.
		/// </summary>
		public static object ReadBoxedObject(this NetBuffer buffer, Type type) {

			if (type.IsEnum) {
				var result = ReadEnum(buffer);
				return result;
			}
			MethodInfo method;
			if (readMethods.TryGetValue(type, out method)) {
				var result = method.Invoke(buffer,null);
				return result;
			}
			if (readExtensionMethods.TryGetValue(type,out method)) {
				var result = method.Invoke(null,new object[]{buffer});
				return result;
			}
			throw new ArgumentException("Failed to find read method for type " + type);
		}

		public static T ReadBoxedObject<T>(this NetBuffer buffer) {
			return (T)ReadBoxedObject(buffer,typeof(T));
		}

		/// <summary>
		/// Unlike WriteCollection, a null collection here throws when Count is read. Each item is
		/// boxed and dispatched individually.
		/// </summary>
		public static void WritePrimitiveCollection<T>(this NetBuffer buffer,ICollection<T> collection) {
			if (collection.Count > ushort.MaxValue) {
				throw new ArgumentException("Count exceed max value");
			}
			buffer.Write((ushort)collection.Count);
			foreach (var item in collection) {
				WriteBoxedObject(buffer,item);
			}
		}

		/// <summary>
		/// Clears the target before filling it, so the previous contents are discarded even when
		/// the count is 0.
		/// </summary>
		public static void ReadPrimitiveCollection<T>(this NetBuffer buffer,ICollection<T> collection) {
			var count = buffer.ReadUInt16();
			collection.Clear();
			for (var i = 0; i < count; ++i) {
				var item = ReadBoxedObject<T>(buffer);
				collection.Add(item);
			}
		}

		public static ICollection<T> ReadPrimitiveCollection<T>(this NetBuffer buffer) {
			var list = new List<T>();
			ReadPrimitiveCollection(buffer, list);
			return list;
		}

		/// <summary>
		/// Writes a count, then alternating key and value, each through WriteBoxedObject.
		/// </summary>
		public static void WritePrimitiveDictionary<K,V>(this NetBuffer buffer,IDictionary<K,V> dictionary) {
			if (dictionary.Count > ushort.MaxValue) {
				throw new ArgumentException("Count exceed max value");
			}
			buffer.Write((ushort)dictionary.Count);
			foreach (var kv in dictionary) {
				WriteBoxedObject(buffer,kv.Key);
				WriteBoxedObject(buffer,kv.Value);
			}
		}

		public static void ReadPrimitiveDictionary<K,V>(this NetBuffer buffer, IDictionary<K,V> dictionary) {
			var count = buffer.ReadUInt16();
			dictionary.Clear();
			for (var i = 0; i < count; ++i) {
				var key = ReadBoxedObject<K>(buffer);
				var value = ReadBoxedObject<V>(buffer);
				// Add throws on a duplicate key if the target is a Dictionary.
				dictionary.Add(key,value);
			}
		}

		public static IDictionary<K,V> ReadPrimitiveDictionary<K,V>(this NetBuffer buffer) {
			var dictionary = new Dictionary<K,V>();
			ReadPrimitiveDictionary(buffer,dictionary);
			return dictionary;
		}

		/// <summary>
		/// Writes the remove list first and the add list second, as filled by SyncCollection with
		/// its flag set to false. ReadPrimitiveCollectionDelta reads them in that same order.
		/// </summary>
		public static void WritePrimitiveCollectionDelta<T>(this NetBuffer writer,ICollection<T> newCollection,ICollection<T> oldCollection)
			where T : IComparable<T>, IEquatable<T> 
			{
			var add = new List<T>();
			var remove = new List<T>();
			SyncCollection(newCollection,oldCollection,false,add,remove);
			WritePrimitiveCollection(writer,remove);
			WritePrimitiveCollection(writer,add);
		}

		public static void ReadPrimitiveCollectionDelta<T>(this NetBuffer reader,ICollection<T> collection)
			where T : IComparable<T>, IEquatable<T> 
			{
			// Removals are applied before additions, so an item present in both lists ends up in
			// the collection.
			var remove = ReadPrimitiveCollection<T>(reader);
			var add = ReadPrimitiveCollection<T>(reader);
			foreach (var r in remove) {
				collection.Remove(r);
			}
			foreach (var a in add) {
				collection.Add(a);
			}
		}

		/// <summary>
		/// Removed keys go out as a primitive collection and added entries as a primitive
		/// dictionary, in that order.
		/// </summary>
		public static void WritePrimitiveDictionaryDelta<K,V>(this NetBuffer writer,IDictionary<K,V> newDictionary,IDictionary<K,V> oldDictionary)
			where K : IComparable<K> 
			where V : IEquatable<V>
			 {
			var remove = new List<K>();
			var add = new Dictionary<K,V>();
			SyncDictionary(newDictionary,oldDictionary,false,add,remove);
			WritePrimitiveCollection(writer,remove);
			WritePrimitiveDictionary(writer,add);
		}

		public static void ReadPrimitiveDictionaryDelta<K,V>(this NetBuffer reader,IDictionary<K,V> dictionary)
			where K : IComparable<K> 
			where V : IEquatable<V>
			 {
			var remove = ReadPrimitiveCollection<K>(reader);
			var add = ReadPrimitiveDictionary<K,V>(reader);
			foreach (var r in remove) {
				dictionary.Remove(r);
			}
			foreach (var kv in add) {
				// With a Dictionary target, adding a key that is still present throws. Removals
				// therefore run first.
				dictionary.Add(kv);
			}
		}

		public static void Write(this NetBuffer buffer,DateTime dateTime) {
			// ToBinary packs both the ticks and the Kind into one Int64, and FromBinary restores
			// both.
			buffer.Write(dateTime.ToBinary());
		}

		public static DateTime ReadDateTime(this NetBuffer buffer) {
			var binary = buffer.ReadInt64();
			return DateTime.FromBinary(binary);
		}

		public static void Write(this NetBuffer buffer,TimeSpan timeSpan) {
			// Sends the raw Int64 tick count. The reader rebuilds the span from the same count.
			buffer.Write(timeSpan.Ticks);
		}

		public static TimeSpan ReadTimeSpan(this NetBuffer buffer) {
			var ticks = buffer.ReadInt64();
			return new TimeSpan(ticks);
		}

		public static void WriteObject(this NetBuffer buffer,object obj) {
			WriteBson(buffer,obj);
		}

		/// <summary>
		/// A zero length from LoadBson passes null bytes to FromBson together with the requested
		/// type.
		/// </summary>
		public static object ReadObject(this NetBuffer buffer,Type type) {
			var bson = LoadBson(buffer);
			var obj = JsonExtension.FromBson(bson,type);
			return obj;
		}

		public static T ReadObject<T>(this NetBuffer buffer) {
			return (T)ReadObject(buffer,typeof(T));
		}

		public static void WriteCollection<T>(this NetBuffer buffer,ICollection<T> collection) {
			// A null collection is encoded as count 0, so the reader produces an empty collection,
			// not null.
			if (collection == null) {
				buffer.Write((ushort)0);
				return;
			}
			if (collection.Count > ushort.MaxValue) {
				throw new ArgumentException("Count exceed max value");
			}
			buffer.Write((ushort)collection.Count);
			foreach (var item in collection) {
				// Each item is a separate length-prefixed BSON blob, so each item is limited to
				// 65535 bytes.
				WriteObject(buffer,item);
			}
		}

		public static void ReadCollection<T>(this NetBuffer buffer,ICollection<T> collection) {
			var count = buffer.ReadUInt16();
			collection.Clear();
			for (var i = 0; i < count; ++i) {
				var item = ReadObject<T>(buffer);
				collection.Add(item);
			}
		}

		public static ICollection<T> ReadCollection<T>(this NetBuffer buffer) {
			ICollection<T> collection = new List<T>();
			ReadCollection(buffer,collection);
			return collection;
		}

		public static void WriteCollectionDelta<T>(this NetBuffer writer,ICollection<T> newCollection,ICollection<T> oldCollection)
			where T : IComparable<T>, IEquatable<T>
			 {
			var add = new List<T>();
			var remove = new List<T>();
			// Same wire layout as the primitive delta, except that items are BSON-encoded and
			// SyncCollection receives true.
			SyncCollection(newCollection,oldCollection,true,add,remove);
			WriteCollection(writer,remove);
			WriteCollection(writer,add);
		}

		public static void ReadCollectionDelta<T>(this NetBuffer reader,ICollection<T> collection)
			where T : IComparable<T>, IEquatable<T>
			 {
			var remove = ReadCollection<T>(reader);
			var add = ReadCollection<T>(reader);
			foreach (var r in remove) {
				collection.Remove(r);
			}
			foreach (var a in add) {
				collection.Add(a);
			}
		}

		/// <summary>
		/// Keys use the boxed primitive path and values use BSON. A null dictionary is written as
		/// count 0.
		/// </summary>
		public static void WriteDictionary<K,V>(this NetBuffer buffer,IDictionary<K,V> dictionary) {
			if (dictionary == null) {
				buffer.Write((ushort)0);
				return;
			}
			if (dictionary.Count > ushort.MaxValue) {
				throw new ArgumentException("Count exceed max value");
			}
			buffer.Write((ushort)dictionary.Count);
			foreach (var kv in dictionary) {
				WriteBoxedObject(buffer,kv.Key);
				WriteObject(buffer,kv.Value);
			}
		}

		public static void ReadDictionary<K,V>(this NetBuffer buffer, IDictionary<K,V> dictionary) {
			var count = buffer.ReadUInt16();
			dictionary.Clear();
			for (var i = 0; i < count; ++i) {
				var key = ReadBoxedObject<K>(buffer);
				var value = ReadObject<V>(buffer);
				dictionary.Add(key,value);
			}
		}

		public static IDictionary<K,V> ReadDictionary<K,V>(this NetBuffer buffer) {
			IDictionary<K,V> dictionary = new Dictionary<K, V>();
			ReadDictionary(buffer,dictionary);
			return dictionary;
		}

		public static void WriteDictionaryDelta<K,V>(this NetBuffer writer,IDictionary<K,V> newDictionary,IDictionary<K,V> oldDictionary)
			where K : IComparable<K> 
			where V : IEquatable<V>
			 {
			var remove = new List<K>();
			var add = new Dictionary<K,V>();
			SyncDictionary(newDictionary,oldDictionary,true,add,remove);
			// Removed keys are primitive. Added entries use WriteDictionary, so their values are
			// BSON.
			WritePrimitiveCollection(writer,remove);
			WriteDictionary(writer,add);
		}

		public static void ReadDictionaryDelta<K,V>(this NetBuffer reader,IDictionary<K,V> dictionary)
			where K : IComparable<K> 
			where V : IEquatable<V>
			 {
			var remove = ReadPrimitiveCollection<K>(reader);
			var add = ReadDictionary<K,V>(reader);
			foreach (var r in remove) {
				dictionary.Remove(r);
			}
			foreach (var kv in add) {
				dictionary.Add(kv);
			}
		}

		/// <summary>
		/// The message defines its own layout. ReadMessage must be given an instance whose
		/// Deserialize consumes exactly what Serialize wrote.
		/// </summary>
		public static void WriteMessage(this NetBuffer buffer,IMessage message) {
			message.Serialize(buffer);
		}

		public static void ReadMessage(this NetBuffer buffer,IMessage message) {
			message.Deserialize(buffer);
		}

		public static void WriteMessageCollection<T>(this NetBuffer buffer,ICollection<T> collection) where T : IMessage {
			if (collection.Count > ushort.MaxValue) {
				throw new ArgumentException("Count exceed max value");
			}
			buffer.Write((ushort)collection.Count);
			foreach (var item in collection) {
				WriteMessage(buffer,item);
			}
		}

		/// <summary>
		/// A fresh T is created through its parameterless constructor for each entry, then filled
		/// by Deserialize.
		/// </summary>
		public static void ReadMessageCollection<T>(this NetBuffer buffer,ICollection<T> collection) where T : IMessage, new() {
			var count = buffer.ReadUInt16();
			collection.Clear();
			for (var i = 0; i < count; ++i) {
				var item = new T();
				ReadMessage(buffer,item);
				collection.Add(item);
			}
		}

		public static void WriteMessageDictionary<K,V>(this NetBuffer buffer,IDictionary<K,V> collection) where V : IMessage {
			if (collection.Count > ushort.MaxValue) {
				throw new ArgumentException("Count exceed max value");
			}
			buffer.Write((ushort)collection.Count);
			foreach (var kv in collection) {
				WriteBoxedObject(buffer,kv.Key);
				WriteMessage(buffer,kv.Value);
			}
		}

		/// <summary>
		/// Each key is read as a boxed primitive. A new V is then constructed and deserialized in
		/// place.
		/// </summary>
		public static void ReadMessageDictionary<K,V>(this NetBuffer buffer, IDictionary<K,V> dictionary) where V : IMessage, new() {
			var count = buffer.ReadUInt16();
			dictionary.Clear();
			for (var i = 0; i < count; ++i) {
				var key = ReadBoxedObject<K>(buffer);
				var item = new V();
				ReadMessage(buffer,item);
				dictionary.Add(key,item);
			}
		}

		// for reusing container
		public static void PopulateMessageDictionary<K,V>(this NetBuffer buffer, IDictionary<K,V> dictionary) where V : IMessage {
			// Does not clear the dictionary and never adds to it. Each key read must already be
			// present, and its existing message is updated in place. An unknown key throws with
			// part of the entry still unread.
			var count = buffer.ReadUInt16();
			for (var i = 0; i < count; ++i) {
				var key = ReadBoxedObject<K>(buffer);
				V item;
				if (!dictionary.TryGetValue(key,out item)) {
					throw new ArgumentException("Invalid key "+key);
				}
				ReadMessage(buffer,item);
			}
		}

		public static void WriteMessageDictionaryDelta<K,V>(this NetBuffer writer,IDictionary<K,V> newDictionary,IDictionary<K,V> oldKeyCollection)
			where K : IComparable<K> 
			where V : IMessage, IMarkable
			 {
			var remove = new List<K>();
			var add = new Dictionary<K,V>();
			var modified = new Dictionary<K,V>();
			// SyncMessageDictionary fills three outputs, which are written in this order: removed
			// keys, added entries and modified entries.
			SyncMessageDictionary(newDictionary,oldKeyCollection,add,remove,modified);
			WritePrimitiveCollection(writer,remove);
			WriteMessageDictionary(writer,add);
			WriteMessageDictionary(writer,modified);
		}

		public static void ReadMessageDictionaryDelta<K,V>(this NetBuffer reader,IDictionary<K,V> dictionary)
			where K : IComparable<K> 
			where V : IMessage,IMarkable,new()
			 {
			var remove = new List<K>();
			reader.ReadPrimitiveCollection(remove);
			foreach (var r in remove) {
				// Keys that are not present are ignored by Remove.
				dictionary.Remove(r);
			}
			var add = new Dictionary<K,V>();
			reader.ReadMessageDictionary(add);
			foreach (var kv in add) {
				// Added entries are inserted before the modified section is read. This lets
				// PopulateMessageDictionary find any key that appears in both sections.
				dictionary.Add(kv);
			}
			reader.PopulateMessageDictionary(dictionary);
		}
	}
}
