/*
 * Maps each completion kind code to an icon. The static constructor first fills a global table
 * from DbCompletionType values, cast to long, to indexes in ServiceManager.ImageRepository. It
 * then loads each of those images into one shared ImageList and records where each one landed in a
 * second, local table. GetImageIndex answers with a position in that shared ImageList, for
 * controls bound to the ImageList property, while GetGlobalImageIndex answers with the repository
 * index; both return 0 for a code they do not hold.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;


namespace JallaRel.DbTools
{
    public class CompletionHelper
    {
        /// <summary>
        /// Shared list filled once by the static constructor; field initializers run before the
        /// constructor body, so it exists when the loop adds images.
        /// </summary>
        private static ImageList imageList = new ImageList();
        /// <summary>
        /// Completion code to position in imageList; only codes whose repository image was found
        /// get an entry.
        /// </summary>
        private static Hashtable hashLocalImageListIndex = new Hashtable();
        /// <summary>
        /// Completion code to ImageRepository index. Hashtable.Add throws on a repeated key, so
        /// every code added here must be distinct or the type initializer fails; several codes may
        /// share one index.
        /// </summary>
        private static Hashtable hashGlobalImageListIndex = new Hashtable();

        static CompletionHelper()
        {
            // CodeCompletion全局映射表
            int iDefaultIndex = 19;  // 默认图片索引值
            // This first group uses 19; iDefaultIndex is reassigned further down, so each line
            // uses the value it holds at that point.
            hashGlobalImageListIndex.Add((long)DbCompletionType.Any, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Field, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.FromAny, 1);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Annotation, 2);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Statement, 3);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Keyword, 4);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Member, 10);
            hashGlobalImageListIndex.Add((long)DbCompletionType.MemberOfView, 11);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Database, 1712);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Procedure, 22);
            hashGlobalImageListIndex.Add((long)DbCompletionType.PackageProcedure, 21);
            hashGlobalImageListIndex.Add((long)DbCompletionType.PackageFunction, 17);
            hashGlobalImageListIndex.Add((long)DbCompletionType.StoredProcedure, 31);
            hashGlobalImageListIndex.Add((long)DbCompletionType.StoredFunction, 32);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Replace, 8);

            // From here on, entries that pass iDefaultIndex get 16 instead of 19.
            iDefaultIndex = 16;
            hashGlobalImageListIndex.Add((long)DbCompletionType.Function, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.FromView, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.TableOrView, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.TableOrViewAlias, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.SchemaName, iDefaultIndex);
            
            hashGlobalImageListIndex.Add((long)DbCompletionType.Sequence, 1712);

            hashGlobalImageListIndex.Add((long)DbCompletionType.Synonym, 1720);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Trigger, 1715);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Index, 1718);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Package, 9);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Alias, 28);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Parameter, 29);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Cursor, 34);

            hashGlobalImageListIndex.Add((long)DbCompletionType.TableType, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.VarrayType, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.RecordType, iDefaultIndex);

            hashGlobalImageListIndex.Add((long)DbCompletionType.Variable, 35);

            hashGlobalImageListIndex.Add((long)DbCompletionType.Constant, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Exception, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.CursorType, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.RefCursorType, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Row, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Table, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Record, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.LocalVariable, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Directory, iDefaultIndex);

            hashGlobalImageListIndex.Add((long)DbCompletionType.View, 1108);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Schema, 1103);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Event, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.User, iDefaultIndex);
            hashGlobalImageListIndex.Add((long)DbCompletionType.Column, 1100);
            
            // This code is not a DbCompletionType member but the CodeTemplateType constant
            // declared below, mapped to index 129.
            hashGlobalImageListIndex.Add((long)CodeTemplateType, 129);


            // 相应的Image的LocalImageListIndex是本地的ImageList的图片索引值
            foreach (DictionaryEntry de in hashGlobalImageListIndex)
            {
                // Hashtable enumeration order is unspecified, so local positions follow that order
                // rather than the order of the Add calls above; code must look them up rather than
                // assume them.
                Image image = ServiceManager.ImageRepository.GetImage((int)de.Value);
                if (image != null)
                {
                    // Images.Add returns the new image's position, and Fuchsia pixels become
                    // transparent. Each entry adds its own copy, so codes sharing a repository
                    // index get separate positions.
                    hashLocalImageListIndex.Add(de.Key, imageList.Images.Add(image, Color.Fuchsia));
                }
            }
        }

        public static ImageList ImageList
        {
            get
            {
                return imageList;
            }
        }

        /// <summary>
        /// Returns 0 for an unknown code or one whose image was missing, which is also the position
        /// of whichever image was added first.
        /// </summary>
        public static int GetImageIndex(long type)
        {
            if (hashLocalImageListIndex.Contains(type))
                return (int)hashLocalImageListIndex[type];
            return 0;
        }

        /// <summary>
        /// Returns the repository index rather than a local position, as
        /// ObjectViewItemNodeBase.IconIndex uses it.
        /// </summary>
        public static int GetGlobalImageIndex(long type)
        {
            if (hashGlobalImageListIndex.Contains(type))
                return (int)hashGlobalImageListIndex[type];
            return 0;
        }

        /// <summary>
        /// Key for code templates in both tables; it sits among the DbCompletionType codes and must
        /// differ from every one of them.
        /// </summary>
        public const long CodeTemplateType = 8387230210669507685L;

    }
}
