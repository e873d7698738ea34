/*
 * Extends the base bookmark with a name, description and url, which are set in the constructor and
 * copied by Assign when the source carries them too.
 */
using VelneNo.Editor;

namespace VelneNo.Editor
{
    /// <summary>
    /// 自定义书签类型,可以是名称和描述等
    /// </summary>
    public class BookMarkEx : BookMark , IBookMarkEx
    {
        #region 实例变量
        private string m_name = string.Empty;
        private string m_description = string.Empty;
        private string m_url = string.Empty;
        #endregion

        #region 构造函数
        /// <summary>
        /// Passes line, position and index to the base and stores the strings as given, so a null
        /// argument stays null rather than empty.
        /// </summary>
        public BookMarkEx(int line, int pos, int index,
            string name, string description, string url)
            : base(line, pos, index)
        {
            this.m_name = name;
            this.m_description = description;
            this.m_url = url;
        }

        public BookMarkEx()
            :this(0,0,0, string.Empty, string.Empty, string.Empty)
        {
        }
        #endregion

        #region 方法
        public override void Assign(IBookMark source)
        {
            // Copies the base fields first, so even a plain IBookMark source has its position
            // copied.
            base.Assign(source);

            // A source lacking the extra fields leaves this object's name, description and url
            // unchanged.
            if (source is IBookMarkEx)
            {
                IBookMarkEx book = (IBookMarkEx)source;
                this.Name = book.Name;
                this.Description = book.Description;
                this.Url = book.Url;
            }
        }
        #endregion

        #region 属性
        public string Name
        {
            get { return this.m_name; }
            set { this.m_name = value; }
        }

        public string Description
        {
            get { return this.m_description; }
            set { this.m_description = value; }
        }

        public string Url
        {
            get { return this.m_url; }
            set { this.m_url = value; }
        }
        #endregion
    }
}
