using System;
using System.IO;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbUtils;
using JallaRel.DbTools.QueryBuilder.Editors;
namespace JallaRel.DbTools
{
	/// <summary>
	/// Абстрактный класс для реализации интерфейса IDocument. 
	/// </summary>
	internal class Document : IDocument, IDisposable
	{
		/// <summary>
		/// Конструктор класса Document.
		/// </summary>
		/// <param name="hierarchy"></param>
		/// <param name="item"></param>
		/// <param name="initialView"></param>
		public Document(IHierarchy hierarchy, INode item, string initialView)
		{
			myHierarchy = hierarchy; 
			myItem = item;
			this.initialView = initialView;
			isNew = true;
		}
		/// <summary>
		/// Конструктор класса Document.
		/// </summary>
		/// <param name="hierarchy"></param>
		/// <param name="item"></param>
		/// <param name="documentViews"></param>
		public Document(IHierarchy hierarchy, INode item, params DocumentView[] documentViews) : this(hierarchy, item, "")
		{
			// Views are added in the given order, and that order is the order of the tabs.
			for (int i = 0; i < documentViews.Length; i++)
			{
				views.Add(documentViews[i]);
			}
		}
		/// <summary>
		/// Освобождает ресурсы, использованные документом.
		/// </summary>
		public virtual void Dispose()
		{
			// Controls of all views are disposed before the collection is cleared.
			// GC.SuppressFinalize is called, although the class shows no finalizer.
			for (int i = 0; i < views.Count; i++)
			{
				if (views[i].Control != null)
				{
					views[i].Control.Dispose();
				}
			}
			views.Clear();
			if (myWindow != null)
			{
				((IDisposable)myWindow).Dispose();
				myWindow = null;
			}
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Возвращает и задает имя документа.
		/// </summary>
		public virtual string Name
		{
			get
			{
				return name;
			}
			set
			{
				if (name != value)
				{
					// A null name is stored as an empty string, so Name is never null after a set.
					if (value == null)
						name = "";
					else
						name = value;
					// Every state setter notifies the window only on a real change and only while
					// no bulk update is locked.
					if (!lockWindowUpdate && myWindow != null)
						myWindow.OnDocumentStateChanged();
				}
			}
		}
		/// <summary>
		/// Возвращает и задает имя файла.
		/// </summary>
		public string FileName
		{
			get
			{
				return fileName;
			}
			set
			{
				fileName = value;
			}
		}
		/// <summary>
		/// Возвращает уникальный идентификатор документа - имя файла.
		/// </summary>
		public virtual string Moniker
		{
			get
			{
				return fileName;
			}
		}
		public virtual int ImageId
		{
			get
			{
				return myImageId;
			}
			set
			{
				myImageId = value;
			}
		}
		/// <summary>
		/// Возвращает и задает узел навигатора документа.
		/// </summary>
		public INode Item
		{
			get
			{
				return myItem;
			}
			set
			{
				myItem = value;
			}
		}
		/// <summary>
		/// Возвращает навигатор документа.
		/// </summary>
		public IHierarchy Hierarchy
		{
			get { return myHierarchy; }
		}
		/// <summary>
		/// Возвращает страницы документа.
		/// </summary>
		public IDocumentViewCollection Views
		{
			get { return views; }
		}
		/// <summary>
		/// Возвращает имя страницы для активизации после открытия на ней файла.
		/// </summary>
		public string InitialView
		{
			get { return initialView; }
		}
		/// <summary>
		/// Возвращает окно документа.
		/// Используется при задании идентификатора окна у документа.
		/// </summary>
		public virtual IDocumentWindow Window
		{
			get { return myWindow; }
			set { myWindow = value; }
		}
		/// <summary>
		/// Возвращает и задает свойство создания нового файла документа.
		/// </summary>
		public bool IsNew
		{
			get { return isNew; }
			set { isNew = value; }
		}
		/// <summary>
		/// Возвращает и задает свойство доступности сохранения файла документа.
		/// </summary>
		public bool ReadOnly
		{
			get { return hasReadonlyProperty; }
			set
			{
				if (hasReadonlyProperty != value)
				{
					hasReadonlyProperty = value;
					if (!lockWindowUpdate && myWindow != null)
						myWindow.OnDocumentStateChanged();
				}
			}
		}
		/// <summary>
		/// Возвращает и задает свойство модифицированности документа.
		/// </summary>
		public virtual bool Modified
		{
			get { return hasModifiedProperty; }
			set
			{
				if (hasModifiedProperty != value)
				{
					hasModifiedProperty = value;
					if (!lockWindowUpdate && myWindow != null)
						myWindow.OnDocumentStateChanged();
				}
			}
		}
		/// <summary>
		/// Возвращает свойство, определяющее возможность запуска команды отката для документа.
		/// </summary>
		public virtual bool CanUndo
		{
			get { return Modified; }
		}
		/// <summary>
		/// Возвращает свойство, определяющее возможность запуска команды восстановления для документа.
		/// </summary>
		public virtual bool CanRedo
		{
			get { return false; }
		}
		public virtual bool Virtual
		{
			get
			{
				return false;
			}
			set
			{
			}
		}
		/// <summary>
		/// Возвращает и задает индикатор блокировки обновления заголовка документа.
		/// </summary>
		protected bool LockWindowUpdate
		{
			get { return lockWindowUpdate; }
			// Releasing the lock always raises one state change, which covers any updates
			// suppressed while it was held.
			set
			{
				// всегда сохраняем наследникам, что бы не обновляли
				// заголовок, после изменения события - обновляем
				if (lockWindowUpdate != value)
				{
					lockWindowUpdate = value;
					if (!lockWindowUpdate && myWindow != null)
						myWindow.OnDocumentStateChanged();
				}
			}
		}
		/// <summary>
		/// Обрабатываемое документом событие закрытия окна.
		/// </summary>
		public virtual void OnClose()
		{
		}
		/// <summary>
		/// Обрабатыаемое документом событие, связанное с процедурой закрытия окна.
		/// </summary>
		/// <param name="cancel"></param>
		public virtual void OnClosing(ref bool cancel)
		{
		}
		/// <summary>
		/// Обрабатываемое документом событие активизации окна.
		/// </summary>
		public virtual void OnActivate()
		{
			// Static, so the form is shown once per process, on the first activation of any
			// document.
			if (showTrialForm)
			{
				showTrialForm = false;
				TrialForm.Show(10);
			}
		}
		private static bool showTrialForm = true;
		/// <summary>
		/// Обрабатываемом событие, связанное с возможностью отмены изменения текущей активной страницы.
		/// </summary>
		/// <param name="view"></param>
		/// <param name="cancel"></param>
		public virtual void OnActiveViewChanging(IDocumentView view, ref bool cancel)
		{
		}
		/// <summary>
		/// Обрабатыаемое документом событие изменения активизации страницы. 
		/// </summary>
		/// <param name="view"></param>
		public virtual void OnActiveViewChanged(IDocumentView view)
		{
		}
		/// <summary>
		/// Метод для отображения в окне документа страницы.
		/// </summary>
		/// <param name="view"></param>
		public virtual void OpenView(IDocumentView view)
		{
			view.Visible = true;
			if (myWindow != null)
				myWindow.OnViewOpen(view);
		}
		/// <summary>
		/// Метод для загрузки указанного файла в документ.
		/// </summary>
		/// <param name="fileName"></param>
		public virtual bool Load(string fileName)
		{
			throw new NotSupportedException(SR.Document_LoadNotSupported);
		}
		/// <summary>
		/// Обрабатыаемое документом событие завершения сохранения.
		/// </summary>
		/// <param name="fileName">Имя файла.</param>
		public virtual void OnSave(string fileName)
		{
		}
		/// <summary>
		/// Метод для отменяем последних изменений в документе.
		/// </summary>
		public virtual void Undo()
		{
		}
		/// <summary>
		/// Метод для восстановления документа.
		/// </summary>
		public virtual void Redo()
		{
		}
		/// <summary>
		/// Возвращает контрол структуры документа.
		/// </summary>
		/// <returns></returns>
		public virtual Control GetOutline()
		{
			return null;
		}
		/// <summary>
		/// Переопределенный метод ToString.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Name is shown when there is no file, or when a new document's file name does not
			// match its name.
			if (this.FileName == "" || (this.IsNew && Path.GetFileNameWithoutExtension(this.FileName) != Path.GetFileName(this.Name)))
				return Name;
			else
				return this.FileName;
		}
		/// <summary>
		/// Utility function for checking valid text length
		/// </summary>
		protected bool CanOpenText(string text)
		{
			// This check runs only before a window is attached, that is, on the first load. Text
			// already in a window is not checked again.
			if (this.Window == null)
			{
				int i = 0, j; bool warning = false;
				while (i < text.Length)
				{
					j = text.IndexOf("\n", i);
					if (j == -1)
						j = text.Length;

					// A single line of 10000 characters or more triggers one confirmation. Lines
					// are split on "\n" only, so a "\r" counts toward the length of its line.
					if (j - i >= 10000)
					{
						warning = true;
						break;
					}

					i = j + 1;
				}

				return !warning || ServiceManager.Messages.AskQuestion(ServiceManager.MainWindow, SR.SqlDocument_AskLoadLongStrings);
			}

			return true;
		}

		#region Защищенные переменные
		/// <summary>
		/// Набор страниц документа.
		/// </summary>
		protected DocumentViewCollection views = new DocumentViewCollection();
		/// <summary>
		/// Имя документа.
		/// </summary>
		protected string name = String.Empty;
		/// <summary>
		/// Имя файла документа.
		/// </summary>
		protected string fileName = String.Empty;
		/// <summary>
		/// Индикатор новизны файла.
		/// </summary>
		protected bool isNew;
		/// <summary>
		/// Начальная страница для документа.
		/// </summary>
		protected string initialView;
		#endregion
		#region Закрытые поля
		private bool hasReadonlyProperty;
		private bool hasModifiedProperty;
		private bool lockWindowUpdate;//блокировка вызова OnDocumentStateChanged(), для случаев массовых инициализаций
		private IHierarchy myHierarchy;
		private INode myItem;
		private int myImageId = -1;
		private IDocumentWindow myWindow;
		#endregion
	}
}
