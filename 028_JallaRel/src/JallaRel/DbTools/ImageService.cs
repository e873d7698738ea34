/*
 * Provides one shared repository of 16 by 16 images, built the first time ImageRepository is read.
 * Each bitmap strip is loaded by resource name from one of two assemblies. It is filed under the
 * int value of an ImageList member, which is the key callers use to reach that strip.
 */
using System.Drawing;
using sr = JallaRel.DbTools.GlossaryRes;

namespace JallaRel.DbTools
{
	internal class ImageService
	{
		#region Member Variables
		private static Utils.ImageRepository imageRepository;
		#endregion

		#region Public Interfaces
		public static IImageRepository ImageRepository
		{
			get
			{
				// The repository is built lazily: the first read fills the static field and every
				// later read returns that same instance.
				if (imageRepository == null)
					CreateRepository();

				return imageRepository;
			}
		}
		#endregion

		#region Private Methods
		private static void CreateRepository()
		{
			imageRepository = new Utils.ImageRepository(new Size(16, 16));

			{
				// The first group of strips is read from the assembly that defines the type
				// aliased as sr. The second group comes from this class's own assembly.
				string assembly = typeof(sr).Assembly.FullName;
				// Every strip is given a colour argument: Fuchsia for most strips, Black for the
				// Help and Web strips below.
				imageRepository.AddImageStrip(assembly, "Images.Common.bmp", (int)ImageList.Common, Color.Fuchsia);
				imageRepository.AddImageStrip(assembly, "Images.Connection.bmp", (int)ImageList.Connect, Color.Fuchsia);
				imageRepository.AddImageStrip(assembly, "Images.DataView.bmp", (int)ImageList.DataView, Color.Fuchsia);
				imageRepository.AddImageStrip(assembly, "Images.Debugger.bmp", (int)ImageList.Debugger, Color.Fuchsia);
				imageRepository.AddImageStrip(assembly, "Images.DocumentCommands.bmp", (int)ImageList.DocumentCommands, Color.Fuchsia);
				imageRepository.AddImageStrip(assembly, "Images.TextEditor.bmp", (int)ImageList.TextEditor, Color.Fuchsia);
			}
			{
				string assembly = typeof(ImageService).Assembly.FullName;
				imageRepository.AddImageStrip(assembly, "Images.AdminTools.bmp", (int)ImageList.AdminTools, Color.Fuchsia);
				imageRepository.AddImageStrip(assembly, "Images.Arrows.bmp", (int)ImageList.Arrows, Color.Fuchsia);
				imageRepository.AddImageStrip(assembly, "Images.Database.bmp", (int)ImageList.Database, Color.Fuchsia);
				imageRepository.AddImageStrip(assembly, "Images.DataDiagram.bmp", (int)ImageList.DataDiagram, Color.Fuchsia);
				imageRepository.AddImageStrip(assembly, "Images.Folders.bmp", (int)ImageList.Folders, Color.Fuchsia);
				imageRepository.AddImageStrip(assembly, "Images.Help.bmp", (int)ImageList.Help, Color.Black);
				imageRepository.AddImageStrip(assembly, "Images.Nodes.bmp", (int)ImageList.Nodes, Color.Fuchsia);
				imageRepository.AddImageStrip(assembly, "Images.Outline.bmp", (int)ImageList.Outline, Color.Fuchsia);
				imageRepository.AddImageStrip(assembly, "Images.Security.bmp", (int)ImageList.Security, Color.Fuchsia);
				imageRepository.AddImageStrip(assembly, "Images.SqlDocument.bmp", (int)ImageList.SqlDocument, Color.Fuchsia);
				imageRepository.AddImageStrip(assembly, "Images.Views.bmp", (int)ImageList.Views, Color.Fuchsia);
				imageRepository.AddImageStrip(assembly, "Images.Web.bmp", (int)ImageList.Web, Color.Black);
			}
		}

		#endregion
	}
}
