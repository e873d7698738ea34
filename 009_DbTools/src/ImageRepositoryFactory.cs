/*
 * Builds one shared image repository with a 16 by 16 size on the first GetImageRepository call and
 * returns that same instance on every later call. The strips come from two assemblies: the first
 * six from the assembly that holds GlossaryRes, the rest from this factory's own assembly.
 */
using System.Drawing;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

internal class ImageRepositoryFactory
{
	private static ImageRepository _imageRepository;

	public static IImageRepository GetImageRepository()
	{
		// Only the first call builds the repository; later calls reuse it without adding the
		// strips again.
		if (_imageRepository == null)
			initialize();

		return _imageRepository;
	}

	private static void initialize()
	{
		_imageRepository = new ImageRepository(new Size(16, 16));
		string assemblyName = typeof(GlossaryRes).Assembly.FullName;

		_imageRepository.AddImageStrip(assemblyName, 
			"Images.Common.bmp", 1, Color.Fuchsia);
		_imageRepository.AddImageStrip(assemblyName,
			"Images.Connection.bmp", 2, Color.Fuchsia);
		_imageRepository.AddImageStrip(assemblyName,
			"Images.DataView.bmp", 10, Color.Fuchsia);
		_imageRepository.AddImageStrip(assemblyName,
			"Images.Debugger.bmp", 15, Color.Fuchsia);
		_imageRepository.AddImageStrip(assemblyName,
			"Images.DocumentCommands.bmp", 4, Color.Fuchsia);
		_imageRepository.AddImageStrip(assemblyName,
			"Images.TextEditor.bmp", 19, Color.Fuchsia);
		// Reassigning assemblyName here means every strip added after this line comes from this
		// factory's assembly.
		assemblyName = typeof(ImageRepositoryFactory).Assembly.FullName;
		_imageRepository.AddImageStrip(assemblyName,
			"Images.AdminTools.bmp", 20, Color.Fuchsia);
		_imageRepository.AddImageStrip(assemblyName, 
			"Images.Arrows.bmp", 12, Color.Fuchsia);
		_imageRepository.AddImageStrip(assemblyName,
			"Images.Database.bmp", 3, Color.Fuchsia);
		_imageRepository.AddImageStrip(assemblyName,
			"Images.DataDiagram.bmp", 7, Color.Fuchsia);
		_imageRepository.AddImageStrip(assemblyName,
			"Images.Folders.bmp", 21, Color.Fuchsia);
		// The Help and Web strips pass Black instead of Fuchsia as the colour argument.
		_imageRepository.AddImageStrip(assemblyName,
			"Images.Help.bmp", 8, Color.Black);
		_imageRepository.AddImageStrip(assemblyName,
			"Images.Nodes.bmp", 0, Color.Fuchsia);
		_imageRepository.AddImageStrip(assemblyName,
			"Images.Outline.bmp", 17, Color.Fuchsia);
		_imageRepository.AddImageStrip(assemblyName,
			"Images.Security.bmp", 11, Color.Fuchsia);
		_imageRepository.AddImageStrip(assemblyName,
			"Images.SqlDocument.bmp", 5, Color.Fuchsia);
		_imageRepository.AddImageStrip(assemblyName,
			"Images.Views.bmp", 13, Color.Fuchsia);
		_imageRepository.AddImageStrip(assemblyName,
			"Images.Web.bmp", 9, Color.Black);
	}
}
