/*
 * Utility routines used at design time: they detect the host IDE by the running executable's name,
 * read a registry key name from an embedded string resource, and save and restore window or
 * rectangle geometry under a registry subkey. They also generate unique names for components,
 * columns and mappings, find a component's root designer component, and strip a table's
 * constraints and relations. Embedded resources are always addressed as the assembly's simple name
 * plus "." plus the resource name. The registry pairs are symmetric: the ToRegistry writers store
 * Left, Top, Width, Height (and State for forms) that the FromRegistry readers expect.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;

namespace JallaRel.Common.Design
{
	class DesignUtils
	{
		/// <summary>
		/// Cache for ProductRegKey; stays empty when no REG_KEY entry was found, so the resource is
		/// read again on the next access.
		/// </summary>
		private static string _productRegKey = string.Empty;

		/// <summary>
		/// Cache for IdeType; it is only replaced when the executable name matches a known host.
		/// </summary>
		private static IdeType _ideType = IdeType.Unknown;

		public static IdeType IdeType
		{
			get 
			{
				// An unrecognised executable leaves the cache at Unknown, so the process name is
				// looked up again on every call.
				if (_ideType == IdeType.Unknown)
				{
					// The name is lowercased with the invariant culture so the case labels match
					// regardless of how the path is cased.
					string exeName = Path.GetFileName(
						System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName)
						.ToLower(System.Globalization.CultureInfo.InvariantCulture);

					switch (exeName)
					{
						case "devenv.exe":
						case "vcsexpress.exe":
						case "vcppexpress.exe":
						case "vbexpress.exe":
						case "vwdexpress.exe":
							_ideType = IdeType.VisualStudio;
							break;
						case "bds.exe":
							_ideType = IdeType.Bds;
							break;
					}
				}

				return _ideType;
			}
		}

        [Obsolete("ProductRegKey is obsolete. Use GetProductRegKey() instead.")]
		public static string ProductRegKey
		{
			get 
			{
				if (DesignUtils._productRegKey == null || DesignUtils._productRegKey == string.Empty)
				{
					// Here the calling assembly seen by GetResourceStream is the one holding this
					// class, so the key always comes from this class's own resources.
					Stream strm = GetResourceStream("Strings.resources");
					ResourceReader reader = new ResourceReader(strm);

					IDictionaryEnumerator enumerator = reader.GetEnumerator(); 

					while (enumerator.MoveNext()) 
					{
						// The first REG_KEY entry wins; later duplicates are ignored.
						if ((string)enumerator.Key == "REG_KEY")
						{
							DesignUtils._productRegKey = (string)enumerator.Value;
                            break;
                        }
					}

					reader.Close();
				}

				return _productRegKey;
			}
		}

        /// <summary>
        /// Unlike ProductRegKey, nothing is cached and the resources are read from the assembly
        /// that defines the caller's runtime type. Returns an empty string when no REG_KEY entry
        /// exists.
        /// </summary>
        public static string GetProductRegKey(object caller)
        {
            if (caller == null)
            {
                throw new ArgumentNullException("caller");
            }

            string productRegKey = string.Empty;

            Stream strm = GetResourceStream(caller.GetType().Assembly, "Strings.resources");
            ResourceReader reader = new ResourceReader(strm);
            
            try
            {
                foreach (DictionaryEntry entry in reader)
                {
                    if ((string)entry.Key == "REG_KEY")
                    {
                        productRegKey = (string)entry.Value;
                        break;
                    }
                }
            }
            finally
            {
                // Closing in finally releases the resource stream even when a non-string key or
                // value makes a cast throw.
                reader.Close();
            }

            return productRegKey;
        }

		public static Stream GetResourceStream(string name)
		{
			// using calling assembly it must be core.data.design, not core.odbc.design
			Assembly assembly = Assembly.GetCallingAssembly();
			string assemblyname = assembly.FullName;
			// FullName holds the simple name followed by comma-separated attributes; keeping only
			// the text before the first comma turns "Foo.Bar, Version=…" into "Foo.Bar", giving
			// "Foo.Bar.Strings.resources".
			assemblyname = assemblyname.Substring(0, assemblyname.IndexOf(","));

			// Returns null when the assembly has no resource of that name.
			return assembly.GetManifestResourceStream(assemblyname + "." + name);	
		}

        public static Stream GetResourceStream(Assembly assembly, string name)
        {
            string assemblyname = assembly.FullName;
            assemblyname = assemblyname.Substring(0, assemblyname.IndexOf(","));

            return assembly.GetManifestResourceStream(assemblyname + "." + name);
        }

		public static void FormStateToRegistry(RegistryKey root, string subkey, Form form)
		{
			RegistryKey rKey = root.CreateSubKey(subkey);

			// For a minimized or maximized form, Left/Top/Width/Height describe the current state,
			// so the restored (normal) rectangle is taken from the Win32 window placement instead.
			if (form.WindowState != FormWindowState.Normal)
			{
				NativeMethods.WINDOWPLACEMENT wndpl;

				// GetWindowPlacement requires the length field to hold the structure size before
				// the call.
				wndpl.length = Marshal.SizeOf(typeof(NativeMethods.WINDOWPLACEMENT));
				wndpl.flags = 0;
				wndpl.showCmd = 0;
				wndpl.ptMinPosition_x = 0;
				wndpl.ptMinPosition_y = 0;
				wndpl.ptMaxPosition_x = 0;
				wndpl.ptMaxPosition_y = 0;
				wndpl.rcNormalPosition_left = 0;
				wndpl.rcNormalPosition_top = 0;
				wndpl.rcNormalPosition_right = 0;
				wndpl.rcNormalPosition_bottom = 0;

				UnsafeNativeMethods.GetWindowPlacement(form.Handle, ref wndpl);
                      
				rKey.SetValue("Left", wndpl.rcNormalPosition_left);
				rKey.SetValue("Top", wndpl.rcNormalPosition_top);
				// Size comes from the normal-position rectangle's edges, e.g. left 100 and right
				// 900 give a Width of 800.
				rKey.SetValue("Width", wndpl.rcNormalPosition_right - wndpl.rcNormalPosition_left);
				rKey.SetValue("Height", wndpl.rcNormalPosition_bottom - wndpl.rcNormalPosition_top);
			}
			else
			{
				rKey.SetValue("Left", form.Left);
				rKey.SetValue("Top", form.Top);
				rKey.SetValue("Width", form.Width);
				rKey.SetValue("Height", form.Height);
			}

			if (form.WindowState == FormWindowState.Maximized) 
			{
				// 2 and 0 are the FormWindowState values of Maximized and Normal, which
				// FormStateFromRegistry casts back; a minimized form is stored as 0 and so comes
				// back restored.
				rKey.SetValue("State", 2);
			}
			else 
			{
				rKey.SetValue("State", 0);
			}	
	
			rKey.Close();	
		}

		public static void RectangleStateToRegistry(RegistryKey root, string subkey, Rectangle rect)
		{
			RegistryKey rKey = root.CreateSubKey(subkey);
		
			rKey.SetValue("Left", rect.Left);
			rKey.SetValue("Top", rect.Top);
			rKey.SetValue("Width", rect.Width);
			rKey.SetValue("Height", rect.Height);
			
			rKey.Close();
		}

        /// <summary>
        /// Applies the values written by FormStateToRegistry, limited by flags, then pulls the form
        /// back to the screen origin if its stored position would leave it off the primary screen.
        /// </summary>
        public static void FormStateFromRegistry(RegistryKey root, string subkey, Form form, LoadFlags flags)
		{
			RegistryKey rKey = root.OpenSubKey(subkey);
			
			if (rKey != null)
			{
                // A missing Left or Top centres the form on its parent and skips applying any
                // stored location.
                if (rKey.GetValue("Left") == null || rKey.GetValue("Top") == null)
                    form.StartPosition = FormStartPosition.CenterParent;
                else
                if ((flags & LoadFlags.Location) != 0)
                {
                    form.Left = (int)rKey.GetValue("Left", form.Left);
                    form.Top = (int)rKey.GetValue("Top", form.Top);
                }

                if ((flags & LoadFlags.Size)!= 0)
                {
                    // Size and state are only restored for resizable or borderless forms, so fixed
                    // dialogs keep their designed size.
                    if (form.FormBorderStyle == FormBorderStyle.None ||
                        form.FormBorderStyle == FormBorderStyle.Sizable ||
                        form.FormBorderStyle == FormBorderStyle.SizableToolWindow
                    )
                    {
                        form.WindowState = (FormWindowState)rKey.GetValue("State", form.WindowState);
                        form.Width = (int)rKey.GetValue("Width", form.Width);
                        form.Height = (int)rKey.GetValue("Height", form.Height);
                    }
                }

                // The height used is the whole height minus the client height, i.e. the caption
                // and border strip, so the check asks whether the title bar can be reached.
                Rectangle rect = new Rectangle(form.Left, form.Top, form.Width, form.Height - form.ClientSize.Height);
                rect.Intersect(Screen.PrimaryScreen.Bounds);

                // Only the primary screen counts: a form stored at Left 3000 next to a
                // 1920-pixel-wide primary screen has an empty intersection and is moved to (0, 0).
                if (rect.Width < 10 || rect.Height == 0)
                {
                    form.Location = new Point(0, 0);
                }

				rKey.Close();
            }
			else
			{
				// With no saved state, a location request falls back to centring on the parent.
				if ((flags & LoadFlags.Location) != 0)
					form.StartPosition = FormStartPosition.CenterParent;
			}
		}

        public static void FormStateFromRegistry(RegistryKey root, string subkey, Form form)
        {
            // Restores both location and size.
            FormStateFromRegistry(root, subkey, form, LoadFlags.Location | LoadFlags.Size);
        }

		/// <summary>
		/// Overwrites only the fields that have stored values, keeping the incoming ones otherwise;
		/// nothing changes when the subkey is missing.
		/// </summary>
		public static void RectangleStateFromRegistry(RegistryKey root, string subkey, ref Rectangle rect)
		{
			RegistryKey rKey = root.OpenSubKey(subkey);

			if (rKey != null)
			{
				rect.X = (int)rKey.GetValue("Left", rect.Left);
				rect.Y = (int)rKey.GetValue("Top", rect.Top);
				rect.Width = (int)rKey.GetValue("Width", rect.Width);
				rect.Height = (int)rKey.GetValue("Height", rect.Height);

                Rectangle r = new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);
                r.Intersect(Screen.PrimaryScreen.Bounds);
                // Same visibility test as for forms, but applied to the whole rectangle: less than
                // 10 pixels of width or no height on the primary screen resets the location to (0,
                // 0).
                if (r.Width < 10 || r.Height == 0)
                {
                    rect.Location = new Point(0, 0);
                }

                rKey.Close();
			}
		}

		public static string GetServerPrefix(object component)
		{
			string prefix = component.GetType().Name;
			// The type name must contain "Command" with at least one character before it; e.g.
			// "FooCommand" becomes "Foo" and then "foo". Without "Command", IndexOf returns -1 and
			// Substring throws.
			prefix = prefix.Substring(0, prefix.IndexOf("Command"));
            prefix = Char.ToLower(prefix[0], System.Globalization.CultureInfo.InvariantCulture) + prefix.Substring(1);

			return prefix;
		}

		public static void SetDesignTimeVisible(object component, bool value)
		{
			if (component != null)
			{
				// The property is looked up by name, so any component type exposing
				// DesignTimeVisible is handled; types without it are left untouched.
				PropertyDescriptor prop = TypeDescriptor.GetProperties(component.GetType()).Find("DesignTimeVisible", false);
				if (prop != null) 
				{
					prop.SetValue(component, value);
				}
			}
		}

		public static string GetUniqueComponentName(string baseName, IDesignerHost designerHost)
		{
			string name;

			ComponentCollection components = designerHost.Container.Components;

			// Numbering starts at 1 and the bare baseName is never returned: with "table1" taken,
			// the result is "table2".
			int suffix = 1;
			name = baseName + suffix;

			while (components[name] != null)
			{
				suffix++;
				name = baseName + suffix;
			}

			return name;
		}

		public static Bitmap GetIconType(Type type)
		{
			ToolboxItem toolBoxItem = null;
			if (type != null) 
			{
				// A toolbox bitmap for the type takes precedence over the embedded fallback image.
				toolBoxItem = ToolboxService.GetToolboxItem(type);
			}

			if (toolBoxItem != null)	
			{
				return toolBoxItem.Bitmap;
			} 
			else
			{
				// do not use Assembly.GetExecutingAssembly() here, because it returns 
				// a Assembly instance for the JallaRel.Common.Design assembly.

				Assembly assembly = Assembly.GetCallingAssembly();
				string assemblyname = assembly.FullName;
				assemblyname = assemblyname.Substring(0, assemblyname.IndexOf(","));

				// The fallback image comes from the assembly that called this method; null is
				// returned when it has no None.bmp resource.
				Stream strm = assembly.GetManifestResourceStream(assemblyname + ".None.bmp");

				if (strm != null)
				{
					Bitmap retBitmap = new Bitmap(strm);
					// White pixels become transparent so the bitmap blends with the toolbox
					// background.
					retBitmap.MakeTransparent(Color.White);
					return retBitmap;
				}
			}
			return null;
		}

		public static IComponent GetParentForm(IComponent component)
		{
			// Walks up through nested containers to their owners until it reaches a component
			// sited in an ordinary container.
			while ((component != null) &&
				(component.Site != null) &&
				(component.Site.Container is INestedContainer))
			{
				component = ((INestedContainer) component.Site.Container).Owner;
			}

			// An unsited DataTable has no designer of its own, so its DataSet is used instead when
			// there is one.
			if ((component != null) && (component.Site == null) && (component is DataTable))
			{
				DataTable table = (DataTable) component;
				if (table.DataSet != null)
				{
					component = table.DataSet;
				}
			}

			if (component != null && component.Site != null) 
			{
				IDesignerHost host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (host == null || host.RootComponent == null) 
				{
					// During editing the Container.Components.Count is zero
					// see JIRA DBT-262
					if (component.Site.Container.Components.Count == 0)
					{
						return null;
					}

					// Without a designer host root, the first component in the container is taken
					// as the root, but only if it is a ContainerControl or a web page.
					IComponent parentForm = component.Site.Container.Components[0];
					if (parentForm is ContainerControl || parentForm.GetType().FullName == "System.Web.UI.Page")
					{
						return parentForm;
					}
				}
				else 
				{
					return host.RootComponent;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns baseName itself if it is free, otherwise the first free baseName1, baseName2,
		/// and so on; sourceColumn selects which side of the mapping is compared.
		/// </summary>
		public static string GetIndexedMappingName(ITableMapping tableMapping, string baseName, bool sourceColumn)
		{
			string name = baseName;
			int ix = 0;

			for (int i = 0; i < tableMapping.ColumnMappings.Count; i++)
			{
				string tname = sourceColumn ? 
							   ((IColumnMapping)tableMapping.ColumnMappings[i]).SourceColumn :
							   ((IColumnMapping)tableMapping.ColumnMappings[i]).DataSetColumn;
									
				if (tname == name)
				{
					name = baseName + (++ix);
					// Resetting i to -1 restarts the scan after each collision, because an earlier
					// mapping may already hold the new candidate; with "Col" and "Col1" present
					// the result is "Col2".
					i = -1;
				}
			}

			return name;
		}

		/// <summary>
		/// Same restart-on-collision search as GetIndexedMappingName, over the table's column
		/// names.
		/// </summary>
		public static string GetIndexedColumnName(DataTable table, string baseName)
		{
			int ix = 0;
			string name = baseName;
			
			for (int i = 0; i < table.Columns.Count; i++) 
			{
				if (name == table.Columns[i].ColumnName) 
				{
					name = baseName + (++ix);
					i = -1;
				}
			}
			
			return name;
		}

		public static string GetIndexedComponentName(IDesignerHost designerHost, string baseName, bool skipIndex)
		{
			if (designerHost == null)
			{
				throw new ArgumentNullException("designerHost");
			}
			
			// skipIndex lets the bare baseName be tried first, followed by baseName1, baseName2
			// and so on; without it the search starts at baseName1. Every component must be sited,
			// since Site.Name is read.
			int i = skipIndex ? 0 : 1;
			
			for (int j = 0; j < designerHost.Container.Components.Count; j++)
			{
				if (baseName + ((i == 0) ? String.Empty : i.ToString()) ==
					designerHost.Container.Components[j].Site.Name)
				{
					i++;
					j = -1;
				}
			}

			return baseName + ((i == 0) ? String.Empty : i.ToString());
		}

		public static void ClearTableConstraints(DataTable table)
		{
			// unique, FK
			table.Constraints.Clear();

			if (table.DataSet == null)
				return;

			DataSet dataSet = table.DataSet;

			for (int i = 0; i < dataSet.Relations.Count; i++) 
			{
				// Only relations where this table is the parent are removed here.
				if (dataSet.Relations[i].ParentTable == table) 
				{
					dataSet.Relations.RemoveAt(i);
					// Stepping back compensates for RemoveAt shifting the following relations down
					// one place.
					i--; 
				}
			}
 
			// relations, FK
			for (int i = 0; i < dataSet.Tables.Count; i++) 
			{
				for (int j = 0; j < dataSet.Tables[i].Constraints.Count; j++) 
				{
					// Foreign keys in other tables that point at this table are removed as well,
					// again stepping j back after each removal.
					if ((dataSet.Tables[i].Constraints[j] is ForeignKeyConstraint) &&
						((ForeignKeyConstraint) dataSet.Tables[i].Constraints[j]).RelatedTable == table)
					{
						dataSet.Tables[i].Constraints.RemoveAt(j--);
					}
				}
			}
		}

		public static VsVersion GetVisualStudioVersion()
		{
			string exeName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			exeName = Path.GetFileName(exeName);

			// This comparison is case-sensitive, unlike the lowercased check in IdeType.
			if (exeName != "devenv.exe")
			{
				return VsVersion.Unknown;
			}

			System.Diagnostics.FileVersionInfo ver = 
				System.Diagnostics.Process.GetCurrentProcess().MainModule.FileVersionInfo;

			// The executable's product version prefix selects the enum value; any other prefix
			// yields Unknown.
			if (ver.ProductVersion.StartsWith("9.0"))
			{
				return VsVersion.Vs2008;
			}
			if (ver.ProductVersion.StartsWith("8.0"))
			{
				return VsVersion.Vs2005;
			}
			if (ver.ProductVersion.StartsWith("7.10"))
			{
				return VsVersion.Vs2003;
			}
			if (ver.ProductVersion.StartsWith("7.00"))
			{
				return VsVersion.Vs2002;
			}

			return VsVersion.Unknown;
		}

		public static Bitmap GetImageFromResource(string resourceName)
		{
			// do not use Assembly.GetExecutingAssembly() here, because it returns 
			// a Assembly instance for the JallaRel.Common.Design assembly.

			Assembly assembly = Assembly.Load("JallaRel.Data.Design");
			string assemblyname = assembly.FullName;
			assemblyname = assemblyname.Substring(0, assemblyname.IndexOf(","));

			Stream strm = assembly.GetManifestResourceStream(assemblyname + "." + resourceName);

			if (strm != null)
			{
				Bitmap retBitmap = new Bitmap(strm);
				retBitmap.MakeTransparent(Color.White);
				return retBitmap;
			}
			return null;
		}

		/// <summary>
		/// Same as the named-assembly overload, but with the assembly supplied by the caller;
		/// returns null when the resource is missing.
		/// </summary>
		public static Bitmap GetImageFromResource(Assembly assembly, string resourceName)
		{
			string assemblyname = assembly.FullName;
			assemblyname = assemblyname.Substring(0, assemblyname.IndexOf(","));

			Stream strm = assembly.GetManifestResourceStream(assemblyname + "." + resourceName);

			if (strm != null)
			{
				Bitmap retBitmap = new Bitmap(strm);
				retBitmap.MakeTransparent(Color.White);
				return retBitmap;
			}
			return null;
		}

		public static bool IsTypedDataComponent(IComponent component)
		{
			// Only a GeneratedCodeAttribute declared on the component's own type counts; inherited
			// attributes are not searched.
			object[] attrs = component.GetType().GetCustomAttributes(typeof (GeneratedCodeAttribute), false);

			return attrs != null && attrs.Length > 0;
		}

		public static string FixName(string name) 
		{
			char[] chars = name.ToCharArray();
			for (int i = 0; i < chars.Length; i++) 
			{
				// The first character must be a letter and the rest letters or digits; anything
				// else becomes an underscore, so "1st name" turns into "_st_name". The length
				// never changes and an empty string is returned empty.
				if ((i == 0) ? !(char.IsLetter(chars[i])) : !(char.IsLetterOrDigit(chars[i]))) 
				{
					chars[i] = '_';
				}
			}

			return new string(chars);
		}

        public static bool CollectionContains(IEnumerable collection, object value)
        {
            foreach (object element in collection)
            {
                // == on object compares references, so two separately boxed values that are equal,
                // such as two boxed 5s, are not treated as a match.
                if (element == value)
                {
                    return true;
                }
            }

            return false;
        }

		/// <summary>
		/// Values can be combined; FormStateFromRegistry tests each bit separately.
		/// </summary>
		[Flags]
		public enum LoadFlags
		{
			Location = 1,
			Size = 2
		}
	}
}
