/*
 * Wraps a database provider and loads its object factory module on first demand. A failed load is
 * recorded so later calls throw again instead of retrying, except when the failure was an
 * OperationAbortedException. The factory can also be supplied up front, in which case no module is
 * loaded.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

	internal class DatabaseProvider : IDatabaseProvider
	{
		protected Guid ProviderGuid;
		protected Guid ProviderModuleId;
		protected IDatabaseProviderObjectFactory ObjectFactory;
		protected Exception LoadError;
		protected string StoredDisplayName = "";

		/// <summary>
		/// Lazy form: the factory is loaded by Initialize from the module id.
		/// </summary>
		public DatabaseProvider(Guid guid, Guid moduleId)
		{
			this.ProviderGuid = guid;
			this.ProviderModuleId = moduleId;
		}

		/// <summary>
		/// Eager form: ProviderModuleId keeps its default empty Guid.
		/// </summary>
		public DatabaseProvider(IDatabaseProviderObjectFactory factory)
		{
			this.ObjectFactory = factory;
			this.ProviderGuid = factory.Guid;
		}

		public string DisplayName
		{
			get 
			{
				return StoredDisplayName; 
			}
		}
		
		public void SetDisplayName(string val)
		{
			StoredDisplayName = val;
		}
      
      public IDatabaseProviderObjectFactory GetObjectFactory()
		{
			return ObjectFactory;
		}

		public Guid Guid
		{
			get 
			{
				return ProviderGuid; 
			}
		}
      
		public Guid ModuleId 
		{
			get
			{
				return ProviderModuleId;
			}
		}
      
		internal bool HasNoLoadError()
		{
			return LoadError==null;
		}

		/// <summary>
		/// "Factory" and "ProductInfo" skip loading when a factory is already present. Any other
		/// type, or a missing factory, goes through Initialize first.
		/// </summary>
		public object CreateObject(string objectType)
		{
			if ((ObjectFactory == null)||((objectType != "Factory") && (objectType != "ProductInfo")))
				Initialize();
			if (objectType == "Factory")
				return ObjectFactory;

			return ObjectFactory.CreateObject(objectType);
		}

		/// <summary>
		/// Throws at once if an earlier load failed for a reason other than an abort. After an
		/// abort, ObjectFactory is still null, so the load is tried again.
		/// </summary>
		public virtual void Initialize()
		{
			ThrowIfLoadFailed(false); // nothing to do if properly initialized
			if (ObjectFactory == null)
			{
				try
				{
					ObjectFactory = (IDatabaseProviderObjectFactory)(ServiceManager.Modules as ModuleManager).LoadModule(ProviderModuleId);
				}
				catch (Exception ex)
				{
					// The error is kept before rethrowing, so that later calls go through
					// ThrowIfLoadFailed.
					LoadError = ex;
					Tracer.WriteException(ex);
					ThrowIfLoadFailed(true);
					throw;
				}
			}
		}

		/// <summary>
		/// An abort is rethrown as-is only when force is set. Any other stored error is always
		/// wrapped in a DbToolsException naming DisplayName.
		/// </summary>
		protected void ThrowIfLoadFailed(bool force)
		{
			if ((LoadError is OperationAbortedException) && force)
				throw LoadError;
			
			if ((LoadError != null)&&!(LoadError is OperationAbortedException))
				throw new DbToolsException(string.Format("Failed to load database provider for {0}.", DisplayName), LoadError);
							
		}
	}
