/*
 * Holds a name that, on its first read, is looked up as a key in two ResourceManagers, and the
 * resource text replaces it when found. The first attribute constructed builds both managers from
 * the executing assembly's simple name, with the base names "<name>.Common" and "<name>.Strings",
 * and every later instance shares them. Name tries Common first and then Strings, and it does the
 * lookup only once per instance.
 */
using System;
using System.Resources;
using System.Reflection;

namespace JallaRel.Common
{
    [AttributeUsage(AttributeTargets.Event | AttributeTargets.Property)]
    internal class ResourceNameAttribute : NameAttribute
    {
        /// <summary>
        /// Set after the shared managers are built, so later constructors skip building them.
        /// </summary>
        private static bool initialized = false;
        /// <summary>
        /// 构造函数
        /// </summary>
        public ResourceNameAttribute(string text) : base(text)
        {
            resolved = false;
            if (!initialized)
            {
                // 加载资源文件
                Assembly asm=Assembly.GetExecutingAssembly();
                string name = asm.FullName;
                // An assembly's FullName begins with its simple name followed by a comma, so this
                // cuts out the simple name.
                name = name.Substring(0, name.IndexOf(","));
                stringResources=new ResourceManager(name + ".Strings", asm);
                commonResources = new ResourceManager(name + ".Common", asm);
                initialized = true;
            }
        }

        private bool resolved;
        public override string Name
        {
            get
            {
                // resolved is set before the lookup, so the lookup happens at most once, even when
                // no resource matches.
                if (!resolved)
                {
                    resolved = true;
                    string str = null;
                    // 首先从公共资源文件查找
                    if (commonResources != null)
                    {
                        // ResourceManager.GetString returns null for a missing key, which lets the
                        // search fall through to the second manager.
                        str = commonResources.GetString(base.Name);
                    }
                    // 如果没有，则从本DLL资源文件查找
                    if (str == null)
                    {
                        if (stringResources != null)
                            str = stringResources.GetString(base.Name);
                    }
                    // When neither manager has the key, the text given to the constructor is kept.
                    if (str != null)
                        this.Name = str;
                }
				return base.Name;
            }
        }              
        //全局资源文件
        private static ResourceManager stringResources;
        //公共资源文件
        private static ResourceManager commonResources;
    }
}
