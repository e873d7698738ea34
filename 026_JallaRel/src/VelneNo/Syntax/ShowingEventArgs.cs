/*
 * Arguments for a completion display event, carrying the provider and a NeedShow flag that starts
 * true.
 */
using System;

namespace VelneNo.Syntax
{
    public class ShowingEventArgs : EventArgs
    {
        public ICodeCompletionProvider Provider;
        /// <summary>
        /// 是否需要显示
        /// </summary>
        public bool NeedShow;

        public ShowingEventArgs(ICodeCompletionProvider provider)
        {
            Provider = provider;
            NeedShow = true;
        }
    }
}
