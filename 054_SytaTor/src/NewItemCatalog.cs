/*
 * Builds a process-wide catalog of new item types from the registry, plus paired 16- and 32-pixel
 * image lists and a cache mapping each file type key to its image index. Initialize reads each
 * subkey under the NewItemDialog key beneath the shell's registry root into an ItemFactoryData. It
 * keeps these in a sorted list and in a table keyed by lowercase identifier, then loads five
 * built-in file type images. GetFileImageIndex later adds images for other file types on demand
 * from their shell icons. The getters return null until Initialize has run.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Devart.SytaTor;
using JallaRel.DbTools;
using Devart.SytaTor.Utils;
using File = System.IO.File;
using Microsoft.Win32;

internal sealed class NewItemCatalog
{
    internal const string NewItemDialogKeyName = @"NewItemDialog";
    internal const string DefaultImageKey = @"snippet";

    /// <summary>
    /// Set only at the very end of Initialize, so a call that throws partway leaves it false, and
    /// the next call rebuilds all state from scratch.
    /// </summary>
    private static bool _initilized = false;
    private static ArrayList _factories = null;
    private static Hashtable _factoryTable = null;
    private static ImageList _largeImages = null;
    private static ImageList _smallImages = null;
    /// <summary>
    /// Maps a lowercase extension, or DefaultImageKey, to the index its image has in both lists.
    /// </summary>
    private static Hashtable _cachedImageIndexies = null;

    public static ArrayList GetItems()
    {
        return _factories;
    }

    public static Hashtable GetLookup()
    {
        return _factoryTable;
    }

    public static ImageList GetLargeImages()
    {
        return _largeImages;
    }

    public static ImageList GetSmallImages()
    {
        return _smallImages;
    }

    public static void Initialize()
    {
        if (_initilized)
            return;

        _factories = new ArrayList();
        _factoryTable = new Hashtable();
        _cachedImageIndexies = new Hashtable();

        RegistryKey mainKey = null;
        try
        {
            // A missing key yields null and an exception here is ignored; either way no factories
            // are loaded, but the image lists are still built.
            mainKey = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + NewItemDialogKeyName, false);
        }
        catch (Exception ex)
        {
            //ignore
        }
        if (mainKey != null)
        {
            try
            {
                string[] ids = null;
                try
                {
                    ids = mainKey.GetSubKeyNames();
                }
                catch (Exception ex)
                {
                    //ignore
                }
                if (ids != null)
                {
                    foreach (string id in ids)
                    {
                        RegistryKey factoryKey = null;
                        try
                        {
                            factoryKey = mainKey.OpenSubKey(id, false);
                        }
                        catch (Exception ex)
                        {
                            //ignore
                        }
                        if (factoryKey == null)
                            continue;
                        try
                        {
                            ItemFactoryData factoryData = new ItemFactoryData();
                            factoryData.Identifier = id;
                            factoryData.DisplayName = MiscUtils.GetStringResource(factoryKey, "DisplayName", id);
                            factoryData.Description = MiscUtils.GetStringResource(factoryKey, "Description", "");
                            try
                            {
                                // A missing value keeps the current DisplayOrder; a value that is
                                // not an int makes the cast throw, which is ignored and also
                                // leaves it unchanged.
                                factoryData.DisplayOrder = (int)factoryKey.GetValue("DisplayOrder", factoryData.DisplayOrder);
                            }
                            catch { }
                            try
                            {
                                // Parsed only when stored as a string; a malformed Guid throws
                                // FormatException, which is ignored and leaves the default
                                // FactoryId.
                                string userData = factoryKey.GetValue("FactoryId", null) as string;
                                if (userData != null)
                                    factoryData.FactoryId = new Guid(userData);
                            }
                            catch { }
                            _factories.Add(factoryData);
                            // Lookup keys are lowercased, so callers of GetLookup must lowercase
                            // an identifier before querying it.
                            _factoryTable.Add(factoryData.Identifier.ToLower(), factoryData);
                        }
                        finally
                        {
                            // Closed in finally so each subkey is released even if reading it
                            // throws.
                            factoryKey.Close();
                        }
                    }
                    // Sorted once, after every subkey has been read.
                    _factories.Sort(new FactorySortComparer());
                }
            }
            finally
            {
                mainKey.Close();
            }
        }

        _largeImages = new ImageList();
        _largeImages.ColorDepth = ColorDepth.Depth32Bit;
        _largeImages.ImageSize = new Size(32, 32);
        _largeImages.TransparentColor = Color.Transparent;
        _smallImages = new ImageList();
        _smallImages.ColorDepth = ColorDepth.Depth32Bit;
        _smallImages.ImageSize = new Size(16, 16);
        _smallImages.TransparentColor = Color.Transparent;
        IImageRepository singleImages = ServiceManager.Images;
        IImageRepository comboImages = new ImageRepository(new Size(32, 32));
        comboImages.AddImageStrip(typeof(NewItemCatalog).Assembly.FullName, "Images.LargeImages.bmp", 18, Color.Fuchsia);
        // Each built-in type pairs a small image from the shared repository with a large one from
        // the local strip, and AddFileTypeImage hands out indexes 0 to 4 in call order.
        AddFileTypeImage("sql", singleImages.GetImage(509), comboImages.GetImage(1800));
        AddFileTypeImage("qry", singleImages.GetImage(508), comboImages.GetImage(1801));
        AddFileTypeImage("txt", singleImages.GetImage(139), comboImages.GetImage(1802));
        AddFileTypeImage("xml", singleImages.GetImage(140), comboImages.GetImage(1803));
        AddFileTypeImage("snippet", singleImages.GetImage(141), comboImages.GetImage(1804));

        _initilized = true;
    }

    /// <summary>
    /// Returns the image index for a file factory. It adds the file type's shell icon the first
    /// time a key is requested and reuses the cached index afterwards. Initialize must have run
    /// first, since the cache and image lists start null.
    /// </summary>
    public static int GetFileImageIndex(FileFactoryData fileFactory)
    {
        string key = null;
        // All snippets share one key; other factories use the lowercase extension without its dot,
        // e.g. FileName "Query{0}.sql" gives "sql", which Initialize has already cached.
        if (!fileFactory.IsSnippet)
            key = Path.GetExtension(fileFactory.FileName).TrimStart('.').ToLower();
        else
            key = DefaultImageKey;
        object value = _cachedImageIndexies[key];
        if (value != null)
            return (int)value;

        string filePath = null;
        // Templates name an existing file through Identifier; otherwise an empty temporary file is
        // created from FileName with "{0}" removed (e.g. Query.sql) so the shell has a real file
        // of that type to look up.
        if (fileFactory.IsTemplate)
            filePath = fileFactory.Identifier;
        else
        {
            filePath = Path.Combine(FileUtils.GetTempFolderPath(true), fileFactory.FileName.Replace("{0}", ""));
            File.Create(filePath).Close();
        }
        Icon icon = Icon.ExtractAssociatedIcon(filePath);
        // The temporary file is needed only for the icon lookup, so it is deleted right after.
        if (!fileFactory.IsTemplate)
            File.Delete(filePath);
        // A missing icon returns -1 without caching, so the next call for this key tries again.
        if (icon == null)
            return -1;
        Bitmap origBitmap = icon.ToBitmap();
        icon.Dispose();

        // The full-size icon bitmap goes to the large list and a 16x16 thumbnail of it to the
        // small list.
        return AddFileTypeImage(key,
            origBitmap.GetThumbnailImage(16, 16, null, IntPtr.Zero),
            origBitmap);
    }

    private static int AddFileTypeImage(string ext, Image smallImage, Image largeImage)
    {
        // Both lists grow by one image per call, so the small list's count before adding is also
        // the new image's position in the large list; a repeated key overwrites its cached index,
        // but both images are still appended.
        int index = _smallImages.Images.Count;
        _cachedImageIndexies[ext] = index;
        _smallImages.Images.Add(smallImage);
        _largeImages.Images.Add(largeImage);
        return index;
    }
}
