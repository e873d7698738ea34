/*
 * Holds one database provider, keyed by GUID, with either a ready object factory or the ids a
 * subclass needs to load one in Initialize. A saved load error then decides whether later calls
 * fail.
 */
using System;

namespace JallaRel.DbTools
{
	internal class DatabaseProvider : IDatabaseProvider
	{
		protected Guid guid;
		protected Guid moduleId;
		protected IDatabaseProviderObjectFactory factory;
		protected string displayName = "";
		protected Exception loadFailedException;     // saved load error message, to show it later

		#region Constructors and Destructor

		public DatabaseProvider(Guid guid, Guid moduleId)
		{
			this.guid = guid;
			this.moduleId = moduleId;
		}

		public DatabaseProvider(IDatabaseProviderObjectFactory factory)
		{
			this.factory = factory;
			this.guid = factory.Guid;
		}

		#endregion

		#region Public Members

		public string DisplayName
		{
			get {return displayName;}
			set {displayName = value;}
		}

		public IDatabaseProviderObjectFactory Factory
		{
			get {return factory;}
		}

		public Guid Guid
		{
			get {return guid;}
		}

		public Guid ModuleId
		{
			get {return moduleId;}
		}

		internal bool IsValid
		{
			get
			{
				return loadFailedException == null;
			}
		}
		#endregion

		#region IDatabaseProvider Members

		/// <summary>
		/// Initialize runs when no factory is set yet, or for any object type besides "Factory" and
		/// "ProductInfo".
		/// </summary>
		public object CreateObject(string objectType)
		{
			if (factory == null ||
				objectType != "Factory" && objectType != "ProductInfo")
			{
				Initialize();
			}

			if (objectType == "Factory")
				return factory;
			
			return factory.CreateObject(objectType);
		}
		#endregion

		public virtual void Initialize()
		{
		}

		/// <summary>
		/// An OperationAbortedException is rethrown only when forceThrow is set. Any other stored
		/// error is always wrapped in a DbToolsException that names the provider. With no stored
		/// error nothing happens.
		/// </summary>
		protected void ThrowLoadErrorException(bool forceThrow)
		{
			if (loadFailedException is OperationAbortedException)
			{
				if (forceThrow)
					throw loadFailedException;
			}
			if (loadFailedException != null
				&& !(loadFailedException is OperationAbortedException))
			{
				throw new DbToolsException(string.Format("Failed to load database provider for {0}.", 
					DisplayName), loadFailedException);
			}
		}
	}
}
