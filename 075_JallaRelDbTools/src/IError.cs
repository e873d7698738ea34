using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties that an object representing an error in the editor
	/// area must implement.
	/// </summary>
	public interface IError
	{
		/// <summary>Gets the category that the error belongs to.</summary>
		ErrorCategory Category { get; }

		/// <summary>
		/// Gets the physical character offset to be marked when the error is activated.
		/// The ErrorList knows how to handle all cases, so if for example you
		/// don't know this specific information but chances are you'll know
		/// the line and column numbers, it will still handle the case and
		/// navigate you to the error in the source code.
		/// </summary>
		int Character { get; }

		/// <summary>Gets the column number that the error is located at.</summary>
		int Column { get; }

		/// <summary>Gets or sets the error provider that supports this error.</summary>
		IErrorProvider ErrorProvider { get; set; }

		/// <summary>
		/// Gets a brief description of the error such as "Missing semicolon."
		/// </summary>
		string Description { get; }

		/// <summary>Gets the line number that the error occurred at.</summary>
		int Line { get; }

		/// <summary>Gets or sets the old style string that identifies which file the error relates to.</summary>
		string Moniker { get; set; }

		/// <summary>Gets or sets the GUID of the provider that generates the errror.</summary>
		Guid Provider { get; set; }

		/// <summary>Get or sets arbitrary object data associated with the error that is passed back to the Error Provider in calls to SelectError.</summary>
		object Tag { get; set; }
	}
}
