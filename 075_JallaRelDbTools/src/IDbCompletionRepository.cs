using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the repository holding code completion information for a provider.
	/// </summary>
	public interface IDbCompletionRepository
	{
		IDbCompletionProvider CodeCompletionProvider { get; set; }

		/// <summary>
		/// Identifies the database provider this repository holds completion data for.
		/// </summary>
		Guid ProviderId { get; }

		/// <summary>Occurs when the repository contents have been updated.</summary>
		event EventHandler RepositoryUpdated;
	}
}
