/*
 * Builds a Component subclass at run time whose read-only properties mirror the public browsable
 * properties of a source object and of an optional extra object, then fills an instance with the
 * source's values and gives it a named site. A lazily created single instance holds the dynamic
 * assemblies with their modules (ht), a cache from source type to built type (typeTable), and one
 * Container used by every site it makes. GetBrowseComponent finds or builds the type through
 * CreateType, creates it with Activator, then calls CopyValues. CopyValues matches target
 * properties back to source properties by name with blanks removed, or by display name.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Threading;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections;

namespace JallaRel.DbTools.Utils
{
	public class BrowseComponentBuilder
	{
		/// <summary>
		/// Used as the name of every dynamic assembly (aname is built once) and as the name of the
		/// one module each of them holds.
		/// </summary>
		private const string MODULE_NAME = "JallaRel.DbTools.BrowseObjects";

		// 1-st of all you have to define a type.
		// The type will be defined on request and be passed to the constructor 
		// of apropriate class instance.
		// You can use a signle instance of this class to create lots of
		// BrowseComponent based on the same Type
		// lazy pattern implementation
		private static BrowseComponentBuilder instance = null;

		/// <summary>
		/// ht maps each AssemblyBuilder to the ModuleBuilder it holds; typeTable maps a source
		/// object's runtime type to the browse type built for it. The typeTable key is the source
		/// type only, so later cached calls with another typeName or another additionalMembers
		/// shape get the type built first.
		/// </summary>
		Hashtable ht = new Hashtable(),
			typeTable = new Hashtable();

		AssemblyName aname;
		AppDomain domain;

		/// <summary>
		/// One Container handed to every Site made by this builder.
		/// </summary>
		Container container = new Container();

		private BrowseComponentBuilder()
		{
			domain = Thread.GetDomain();
			aname = new AssemblyName();
			aname.Name = MODULE_NAME;
		}

		/// <summary>
		/// Each new assembly is run-only, gets exactly one module and is registered in ht, which is
		/// where CreateType looks for a module that can still take a given type name.
		/// </summary>
		private AssemblyBuilder CreateAssemblyBuilder()
		{
			AssemblyBuilder asmb = domain.DefineDynamicAssembly(aname, AssemblyBuilderAccess.Run);
			Module m = asmb.DefineDynamicModule(MODULE_NAME);
			ht.Add(asmb, m);
			return asmb;
		}

		public static IComponent GetBrowseComponent(string typeName, object sourceObject, string componentName)
		{
			return GetBrowseComponent(typeName, sourceObject, componentName, null);
		}

		/// <summary>
		/// On a cache miss the type is built from typeName, the source's runtime type and the
		/// additionalMembers shape, then cached. sourceObject must not be null, since its GetType
		/// call comes first. Values are copied before the Site is set, and the Site carries
		/// componentName.
		/// </summary>
		public static IComponent GetBrowseComponent(string typeName, object sourceObject, string componentName, object additionalMembers)
		{
			if (instance == null)
				instance = new BrowseComponentBuilder();

			Type sourceType = sourceObject.GetType();
			Type destType = (Type)instance.typeTable[sourceType];
			if (destType == null)
			{
				destType = instance.CreateType(typeName, sourceType, additionalMembers);
				instance.typeTable[sourceType] = destType;
			}

			// The emitted public parameterless constructor is what lets Activator create the
			// browse type.
			Component c = (Component)Activator.CreateInstance(destType);

			instance.CopyValues(sourceObject, c, additionalMembers);
			c.Site = new Site(c, instance.container, componentName);
			
			return c;
		}

		/// <summary>
		/// With useCache false the browse type is built anew and not kept, so an additionalMembers
		/// object of another shape than the cached type's is shown in full.
		/// </summary>
		public static IComponent GetBrowseComponent(string typeName, object sourceObject, string componentName, object additionalMembers, bool useCache)
		{
			if (useCache)
				return GetBrowseComponent(typeName, sourceObject, componentName, additionalMembers);
			if (instance == null)
				instance = new BrowseComponentBuilder();
			// Skips typeTable both ways, so every call defines a new type; with a repeated
			// typeName CreateType places it in another assembly.
			Component c = (Component)Activator.CreateInstance(instance.CreateType(typeName, sourceObject.GetType(), additionalMembers));
			instance.CopyValues(sourceObject, c, additionalMembers);
			c.Site = new Site(c, instance.container, componentName);
			return c;
		}

		/// <summary>
		/// Defines a public Component subclass named typeName with a read-only property, a backing
		/// field and a get/set pair for each browsable public instance property of type and of
		/// additionalMembers, one per distinct property name.
		/// </summary>
		private Type CreateType(string typeName, Type type, object additionalMembers)
		{
			AssemblyBuilder ab = null;
			// A module cannot define two types with one name. A name already used therefore goes
			// into the first assembly lacking it, or into a new one.
			// The names are compared as they stand: a lookup by type name drops the blanks that
			// make up the names of the connections' browse types.
			foreach (AssemblyBuilder aBuilder in ht.Keys)
				if (Array.Find(((ModuleBuilder)ht[aBuilder]).GetTypes(), defined => defined.FullName == typeName) == null)
				{
					ab = aBuilder;
					break;
				}
			if (ab == null)
				ab = CreateAssemblyBuilder();

			ModuleBuilder mb = ht[ab] as ModuleBuilder;

			TypeBuilder typeB = mb.DefineType(typeName, TypeAttributes.Public, typeof(Component));

			ConstructorBuilder constructor = typeB.DefineConstructor(
				MethodAttributes.Public,
				CallingConventions.Standard,
				null);

			ILGenerator il = constructor.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);			// переходим к this.base
			ConstructorInfo baseInit = typeof(object).GetConstructors()[0];	// конструктор для базы
			il.Emit(OpCodes.Call, baseInit);	// вызов конструктора
			il.Emit(OpCodes.Ret);

			PropertyInfo[] oldPs=type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
			int length=oldPs.Length;
			PropertyInfo[] additionalPs = null;
			if (additionalMembers != null)
			{
				additionalPs = additionalMembers.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
				length += additionalPs.Length;
			}
			// Source properties come first, so for a name both objects have, the source's property
			// fixes the property type and attributes, and definedNames skips the additionalMembers
			// one.
			PropertyInfo[] ps = new PropertyInfo[length];
			oldPs.CopyTo(ps, 0);
			if (additionalPs != null)
				additionalPs.CopyTo(ps, oldPs.Length);

			// Every generated property gets ReadOnly(true): the grid shows it read-only, while
			// CopyValues still fills it through the emitted setter.
			ConstructorInfo roa = typeof(ReadOnlyAttribute).GetConstructors()[0];
			object[] oa = new object[] { true };
			CustomAttributeBuilder roab = new CustomAttributeBuilder(roa, oa);

			// Whichever of the first two constructors takes a parameter is used, so that the
			// argument true can be passed.
			ConstructorInfo pba = typeof(ParenthesizePropertyNameAttribute).GetConstructors()[1];
			if (pba.GetParameters().Length == 0)
				pba=typeof(ParenthesizePropertyNameAttribute).GetConstructors()[0];
			object[] opba = new object[] { true };
			CustomAttributeBuilder propab = new CustomAttributeBuilder(pba, opba);

			Hashtable definedNames = new Hashtable();
			foreach (PropertyInfo p in ps)
			{// we have to loop through all props and declare their counterparts in destination type
				if (!IsPropertyBrowsable(p))
					continue;
				// A name already defined is shared; CopyValues lets additionalMembers supply its value.
				if (definedNames.Contains(p.Name))
					continue;
				definedNames[p.Name] = true;

				Type propType = p.PropertyType;
				// DateTime is shown as string; CopyValues turns DateTime values into their
				// ToString text to match.
				if (propType == typeof(DateTime))
					propType = typeof(string);

				// создаем свойство
				PropertyBuilder propBuilder;
				// The visible name is the DisplayName when there is one, otherwise the split name
				// (ColumnSize becomes Column Size); field and accessor names keep p.Name.
				// CopyValues finds the source again by removing blanks.
				object[] dna = p.GetCustomAttributes(typeof(DisplayNameAttribute), true);
				if (dna.Length > 0)
					propBuilder = typeB.DefineProperty(((DisplayNameAttribute)dna[0]).DisplayName,
						System.Reflection.PropertyAttributes.None,
						propType,
						null);
				else
					propBuilder = typeB.DefineProperty(SplitPropertyName(p.Name),
						System.Reflection.PropertyAttributes.None,
						propType,
						null);

				propBuilder.SetCustomAttribute(roab);

				// ParenthesizePropertyName is carried over only when the source property has it.
				object[] ppnp = p.GetCustomAttributes(typeof(ParenthesizePropertyNameAttribute), true);
				if (ppnp.Length > 0)
					propBuilder.SetCustomAttribute(propab);

				// создаем поле
				FieldBuilder fieldBuilder = typeB.DefineField(
					"m_" + p.Name,
					propType,
					FieldAttributes.Private);

				// создаем методы доступа к полю
				// метод доступа "get"
				MethodBuilder methodGetBuilder = typeB.DefineMethod("get_" + p.Name,
					MethodAttributes.Public,
					CallingConventions.Standard,
					propType,
					null);
				il = methodGetBuilder.GetILGenerator();
				il.Emit(OpCodes.Ldarg_0);
				il.Emit(OpCodes.Ldfld, fieldBuilder);
				il.Emit(OpCodes.Ret);
				propBuilder.SetGetMethod(methodGetBuilder);

				// метод доступа "set"
				MethodBuilder methodSetBuilder = typeB.DefineMethod("set_" + p.Name,
					MethodAttributes.Public,
					CallingConventions.Standard,
					typeof(void),
					new Type[] { propType });
				il = methodSetBuilder.GetILGenerator();
				il.Emit(OpCodes.Ldarg_0);
				il.Emit(OpCodes.Ldarg_1);
				il.Emit(OpCodes.Stfld, fieldBuilder);
				il.Emit(OpCodes.Ret);
				propBuilder.SetSetMethod(methodSetBuilder);
			}

			return typeB.CreateType();
		}

		/// <summary>
		/// Inserts a blank before each non-lowercase character that follows a lowercase one; i
		/// tracks the position in result and is stepped once more for each inserted blank. Example:
		/// ColumnSize becomes Column Size, Item2 becomes Item 2, IDNumber stays as it is.
		/// </summary>
		private string SplitPropertyName(string propName)
		{
			bool isLowerPrev = false;
			string result = propName;
			int i = 0;
			foreach (char ch in propName.ToCharArray())
			{
				if (Char.IsLower(ch))
					isLowerPrev = true;
				else
				{
					if (isLowerPrev)
						result = result.Insert(i++, " ");
					isLowerPrev = false;
				}
				i++;
			}
			return result;
		}

		/// <summary>
		/// Returns the Browsable value declared directly on the property, else on the same-named
		/// property of each base type in turn; with none found, the property counts as browsable.
		/// </summary>
		private bool IsPropertyBrowsable(PropertyInfo propInfo)
		{
			object[] atts = new object[] { };
			while (atts.Length == 0 && propInfo != null)
			{
				atts = propInfo.GetCustomAttributes(typeof(BrowsableAttribute), false);
				if (atts.Length > 0)
					return ((BrowsableAttribute)atts[0]).Browsable;
				propInfo = propInfo.DeclaringType.BaseType.GetProperty(propInfo.Name);
			}
			return true;
		}

		/// <summary>
		/// Source values are copied first and additionalMembers values second, so on a shared name
		/// the additionalMembers value is the one left.
		/// </summary>
		private void CopyValues(object source, Component target, object additionalMembers)
		{
			PropertyInfo[] piSource = source.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
			PropertyInfo[] piAddProperties = null;
			if (additionalMembers != null)
			{
				piAddProperties = additionalMembers.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
			}
			
			PropertyInfo[] piTarget = target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);

			CopyValues(target, piTarget, source, piSource);
			if (piAddProperties != null)
				CopyValues(target, piTarget, additionalMembers, piAddProperties);
		}

		/// <summary>
		/// Each generated property is matched against every source property; those declared by
		/// Component, such as Site and Container, are skipped. A source property matches when the
		/// target name without blanks equals its name, or equals its DisplayName without blanks.
		/// Example: target Column Size matches source ColumnSize.
		/// </summary>
		private void CopyValues(object target, PropertyInfo[] piTarget, object source, PropertyInfo[] piSource)
		{
			foreach (PropertyInfo pi in piTarget)
			{
				if (pi.DeclaringType == typeof(Component))
					continue;
				for (int i = 0; i < piSource.Length; i++)
				{
					object[] dna = piSource[i].GetCustomAttributes(typeof(DisplayNameAttribute), true);
					if (pi.Name.Replace(" ", "") ==  piSource[i].Name || dna.Length > 0 && pi.Name.Replace(" ", "") == ((DisplayNameAttribute)dna[0]).DisplayName.Replace(" ", ""))
					{
						object sourceValue = null;
						try
						{
							// A getter that throws leaves sourceValue null, and that null is still
							// written to the target.
							sourceValue = piSource[i].GetValue(source, null);
						}
						catch (Exception)
						{
						}
						if (sourceValue != null && piSource[i].PropertyType == typeof(DateTime))
							sourceValue = sourceValue.ToString();
						pi.SetValue(target, sourceValue, null);
					}
				}
			}
		}

		/// <summary>
		/// Minimal ISite: fixed component and container, never in design mode, and a Name that can
		/// be changed.
		/// </summary>
		class Site : ISite
		{
			private IComponent component;
			private Container container;
			private string name;

			internal Site(IComponent component, Container container, string componentName)
			{
				this.component = component;
				this.container = container;
				name=componentName;
			}

			public IComponent Component
			{
				get { return component; }
			}

			public IContainer Container
			{
				get { return container; }
			}

			public bool DesignMode
			{
				get { return false; }
			}

			public string Name
			{
				get
				{
					return name;
				}
				set
				{
					// Setting the same non-null name returns early; any other value, null
					// included, replaces it.
					if (value != null && name!=null && value.Equals(name)) return;
					name = value;
				}
			}

			public object GetService(Type service)
			{
				// Only ISite is served, by the site itself; every other service request gets null.
				if (service == typeof(ISite)) return this;
				return null;
			}
		}
	}
}
