using System;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;
using System.ComponentModel;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Object storage in the HashTable.
	/// </summary>
	public class HashTableStorage : IObjectStorage {
		/// <summary>
		/// Values are kept exactly as written. Ints from SaveObject come back as ints, so
		/// LoadObject uses them directly when the member type matches.
		/// </summary>
		private Hashtable hashTable;

		public HashTableStorage() : this(new Hashtable()) {}

		public HashTableStorage(Hashtable hashtable) {
			// The given table is kept by reference, not copied, so entries written here appear in
			// the caller's Hashtable.
			hashTable = hashtable;
		}
		
		public object this[string name] {
			// A name that was never stored reads as null.
			get {return hashTable[name];}
			set {hashTable[name] = value;}
		}
		
		public bool Contains(string name) {
			return hashTable.ContainsKey(name);
		}
	}

	/// <summary>
	/// Object storage in the registry.
	/// </summary>
	public class RegistryStorage : IObjectStorage {
		private Microsoft.Win32.RegistryKey registryKey;

		public RegistryStorage(Microsoft.Win32.RegistryKey rootKey) {
			registryKey = rootKey;
		}

		public RegistryStorage(Microsoft.Win32.RegistryKey rootkey, String Path) {
			// CreateSubKey opens the subkey when it exists and creates it otherwise, in both cases
			// writable.
			registryKey = rootkey.CreateSubKey(Path);
		}

		public RegistryStorage() {
			registryKey = null;
		}
		
		public object this[string name] {
			// GetValue returns null for an absent name. SetValue stores an int as a DWORD and a
			// string as a string value.
			get {return registryKey.GetValue(name);}
			set {registryKey.SetValue(name, value);}
		}
		
		public bool Contains(string name) {
			// The name only matches when spelled with the same case. The loop stops at the first
			// match.
			foreach (String keyName in registryKey.GetValueNames()) {
				if (keyName == name)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Object persistence class.
	/// </summary>
	/// 
	public class ObjectSerializer {
		/// <summary>
		/// Save all properties of object of the any type to the storage.
		/// 
		/// </summary>
		/// <param name="storage">Storage to store object.</param> 
		/// <param name="objectToSave">Object to save.</param> 
		/// <description>
		/// Object should contain methods with the following attributes:
		///     [Persistent]         - marks a method or property to be storable.
		///     [DefaultValue]       - defines a default value of the method/property.
		///     [DisplayName]        - defines a name of method/property to be shown in the Property Window.
		///     [TypeConverter]      - defines a type conversion mechanism for the method/property.
		/// </description>
		public static void SaveObject(IObjectStorage storage, object	objectToSave) {
			// Get the object to save, set up its type
			Type type = objectToSave.GetType();

			// Get a list of the properties
			System.Reflection.MemberInfo[] minfo = type.GetMembers();

			// Go through all the properties
			foreach (System.Reflection.MemberInfo member in minfo) {
				// Where it's a property or a field
				System.Reflection.MemberTypes ptype = member.MemberType;
				TypeConverter converter = null;
				// Members without [Persistent] are skipped entirely. GetMembers returns public
				// members only, so non-public ones are never saved.
				object[] attrib = member.GetCustomAttributes(typeof(PersistentAttribute), true);
				if (attrib.Length > 0) { // Get the converter
					attrib = member.GetCustomAttributes(typeof(System.ComponentModel.TypeConverterAttribute), true);
					if (attrib.Length > 0) {
						TypeConverterAttribute converterAttribute = attrib[0] as TypeConverterAttribute;
						// Type.GetType must resolve the converter's type name, and the converter
						// needs a public parameterless constructor.
						ConstructorInfo cinfo = Type.GetType(converterAttribute.ConverterTypeName).GetConstructor(Type.EmptyTypes  );
						converter = ((TypeConverter)cinfo.Invoke(Type.EmptyTypes));
					}
				
					string name;
                    // Get the name
					name = string.Empty;
					// When present, DisplayName is the storage key instead of the member name.
					// Changing the display text therefore orphans values saved under the old text.
					attrib = member.GetCustomAttributes(typeof(System.ComponentModel.DisplayNameAttribute), true);
					if (attrib.Length > 0) {
						name = (attrib[0] as DisplayNameAttribute).DisplayName;
					}
					else {
						name = member.Name;
					}

					object value = null;
					// Check the typo of the property
					switch (ptype) {
						case System.Reflection.MemberTypes.Field:
							System.Reflection.FieldInfo finfo = type.GetField(member.Name);
							value = finfo.GetValue(objectToSave);
							break;
					
						case System.Reflection.MemberTypes.Property:
							System.Reflection.PropertyInfo pinfo = type.GetProperty(member.Name);
							value = pinfo.GetValue(objectToSave, null);
							MethodInfo getMethod = pinfo.GetGetMethod();
							break;
					}

					bool changed = true;
					object defaultValue = null;
                    // Look for a default value to compare against
					attrib = member.GetCustomAttributes(typeof(System.ComponentModel.DefaultValueAttribute), true);
					if (attrib.Length > 0) {
						DefaultValueAttribute defaultAttrib = (attrib[0] as DefaultValueAttribute);
						if (converter != null) {
							// A default given as text is converted first so it compares against
							// the typed member value.
							defaultValue = converter.ConvertFrom(defaultAttrib.Value);
						}
						else {
							defaultValue = defaultAttrib.Value;
						}

						// Compare the default value
						changed = !object.Equals(defaultValue, value);
						if (!changed)
						{
							// temp bug fix
							object sVal = storage[name];
							if (sVal != null)
								changed = !sVal.Equals(value);
						}
					}

					if (changed==true) {
						// Enums are stored as their integer, e.g. 2. LoadObject parses them back
						// from "2".
						if (value != null && value.GetType().IsEnum)
							value = Convert.ToInt32(value);

						if (converter != null)
							value = converter.ConvertTo(value, typeof(string));

						// A null value is not stored: the registry takes no null, and LoadObject stops at one.
						if (value != null)
							storage[name] = value;
					}
				}
			}
		}

		/// <summary>
		/// Loads all properties of object of the any type from the storage.
		/// 
		/// </summary>
		/// <param name="storage">Storage to store object.</param> 
		/// <param name="Object">Object to load.</param> 
		/// <description>
		/// Object should contain methods with the following attributes:
		///     [Persistent]         - marks a method or property to be storable.
		///     [DefaultValue]       - defines a default value of the method/property.
		///     [DisplayName]        - defines a name of method/property to be shown in the Property Window.
		///     [TypeConverter]      - defines a type conversion mechanism for the method/property.
		/// </description>
		public static void LoadObject(IObjectStorage storage, object Object) {
			Type type = Object.GetType();
			PropertyInfo pinfo = null;

			// Get a list of the properties
			System.Reflection.MemberInfo[] minfo = type.GetMembers();

			// Go through all the properties
			foreach (System.Reflection.MemberInfo member in minfo) {
				// Where it's a property or a field
				System.Reflection.MemberTypes ptype = member.MemberType;
				// Check for the persistant attribute
				object[] attrib = member.GetCustomAttributes(typeof(PersistentAttribute), true);			
				// Only [Persistent] members are loaded, found by the same key rule as in
				// SaveObject.
				if (attrib.Length == 0) 
					continue;
				TypeConverter converter = null;
				attrib = member.GetCustomAttributes(typeof(System.ComponentModel.TypeConverterAttribute), true);
               	// Get the converter
				if (attrib.Length > 0) {
					TypeConverterAttribute converterAttribute = attrib[0] as TypeConverterAttribute;
					ConstructorInfo cinfo = Type.GetType(converterAttribute.ConverterTypeName).GetConstructor(Type.EmptyTypes);
					converter = ((TypeConverter)cinfo.Invoke(Type.EmptyTypes));
				}
				
				string name;
          	    // Get the name
				name = string.Empty;
				attrib = member.GetCustomAttributes(typeof(System.ComponentModel.DisplayNameAttribute), true);
				if (attrib.Length > 0) {
					name = (attrib[0] as DisplayNameAttribute).DisplayName;
				}
				else {
					name = member.Name;
				}
				Type ptypeName = null;
				// Check the typo of the property
				switch (ptype) {
					case System.Reflection.MemberTypes.Field:
						System.Reflection.FieldInfo finfo = type.GetField(member.Name);
						ptypeName = finfo.FieldType;
						break;
					
					case System.Reflection.MemberTypes.Property:
						pinfo = type.GetProperty(member.Name);
						MethodInfo getMethod = pinfo.GetGetMethod();
						ptypeName = getMethod.ReturnType;
						break;
				}

				// Get the value which is being loaded

				// Find it in the registry
				if (storage.Contains(name) == true) {

					object value = storage[name];
					if (value == null) {
						return;
					}

					object convertedValue = null;
                    // Convert it here
					if (converter != null) {
						// The converter receives the stored value as a string. A non-string value
						// reaches it as null.
						convertedValue = converter.ConvertFrom(value as string );
					}
					else if (ptypeName.IsEnum) {
						// Enum.Parse accepts numeric text as well as member names.
						convertedValue = Enum.Parse(ptypeName, value.ToString());
					}
					else if (value.GetType().Equals(ptypeName))
						convertedValue = value;
					else {
						// This is the fallback for stored text of another type, using a public
						// static Parse(string). If there is none, convertedValue stays null.
						MethodInfo method = ptypeName.GetMethod("Parse", new Type[] {typeof(string)});
						if ((method != null) && (method.IsStatic == true)) {
							convertedValue = method.Invoke(null, new object[] {value});
						}
					}

					switch (ptype) {
						case System.Reflection.MemberTypes.Field:
							System.Reflection.FieldInfo finfo = type.GetField(member.Name);
							finfo.SetValue(Object, convertedValue);
							break;
					
						case System.Reflection.MemberTypes.Property:
							// A property keeps its current value when no conversion succeeded.
							if (convertedValue != null) 
								pinfo.SetValue(Object, convertedValue, null);
							break;
					}
				}
			}
		}
	}
}
