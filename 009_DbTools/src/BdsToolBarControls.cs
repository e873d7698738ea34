/*
 * Wraps a native toolbar control and keeps a managed copy of its state, so the control can be
 * deleted and rebuilt without losing its contents. While toolBarControl is null, every accessor
 * reads and writes the Stored fields. While it exists, calls go to the live IBdsToolBarComboBox.
 * Delete(false) takes a snapshot of the items and the selection, and Recreate replays that
 * snapshot once the base class has built a new control. The getters for caption visibility, width
 * and text refresh their cached copy on each read, so the last value read is still there after the
 * control is gone.
 */
using System;
using JallaRel.DbTools.Bds;
using JallaRel.DbTools;

   /// <summary>
   /// Combo box whose items, selection, width and caption flag survive when the native control is
   /// deleted and recreated. OnChange runs its bound command and then raises Change.
   /// </summary>
   internal class ToolBarComboBox : ToolBarControlBase, ICommandBarComboBox
   {
      protected bool StoredCaptionVisible=true;
      protected int StoredWidth=100;
      protected string StoredText=String.Empty;
      protected int StoredSelectedIndex=0;
      /// <summary>
      /// Holds the items only while no native control exists. Recreate releases it to null, and
      /// Delete(false) builds a new one.
      /// </summary>
      protected System.Collections.ArrayList StoredItems = new System.Collections.ArrayList();
		
      public ToolBarComboBox(ToolBarCommandBar parent) : base(parent)
      {
      
      }

      /// <summary>
      /// Tells the base class which native control kind to build. ToolBarListComboBox overrides it
      /// with its own value.
      /// </summary>
      protected override int NativeType
      {
         get
         {
            return 2;
         }
      }

      /// <summary>
      /// The base call must come first, because it is what creates toolBarControl. Nothing is
      /// restored if that creation leaves the control null.
      /// </summary>
      internal override void Recreate()
      {
         base.Recreate();
         if (toolBarControl != null)
         {
            this.CaptionVisible = StoredCaptionVisible;
            this.Width = StoredWidth;
            // AddItem goes to the live control here, so the items are re-added in their stored
            // order and keep their indexes.
            foreach (string entry in StoredItems)
               AddItem(entry);
            // Once replayed, the items live in the native control, which answers every later item
            // call while it exists.
            StoredItems.Clear();
            StoredItems = null;

            // The selection is restored after the items, so that the index points into the list
            // just rebuilt.
            this.SelectedIndex = StoredSelectedIndex;
         }
      }

      /// <summary>
      /// With dispose false the control is only being removed for a later Recreate. The items and
      /// selection are copied out first, while the native control can still be read.
      /// </summary>
      internal override void Delete(bool dispose)
      {
         if (!dispose && toolBarControl != null)
         {
            StoredItems = new System.Collections.ArrayList();
            for (int i = 0;i < ItemCount;i++)
               StoredItems.Add(this[i]);
            StoredSelectedIndex = SelectedIndex;
         }

         base.Delete (dispose);
      }

      /// <summary>
      /// Reads and writes go to the native list when it exists, otherwise to the stored list. An
      /// index outside the list makes ArrayList throw.
      /// </summary>
      public string this[int index] 
      {
         get
         {
            if (toolBarControl!=null)
               return (toolBarControl as IBdsToolBarComboBox).GetItem(index);
            return (string)StoredItems[index];
         }
         set
         {
            if (toolBarControl!=null)
               (toolBarControl as IBdsToolBarComboBox).SetItem(index, value);
            else
               StoredItems[index] = value;
         }
      }

      /// <summary>
      /// The getter copies the live value into the cache each time, so the last state read is what
      /// Recreate restores.
      /// </summary>
      public bool CaptionVisible 
      {
         get 
         {
            if (toolBarControl!=null)
               StoredCaptionVisible = (toolBarControl as IBdsToolBarComboBox).CaptionVisible;
            return StoredCaptionVisible;
         }
         set 
         {
            StoredCaptionVisible = value;
            if (toolBarControl!=null)
               (toolBarControl as IBdsToolBarComboBox).CaptionVisible = StoredCaptionVisible;
         }
      }

      public int ItemCount 
      {
         get 
         {
            if (toolBarControl!=null)
               return (toolBarControl as IBdsToolBarComboBox).ItemCount;
            return StoredItems.Count;
         }
      }

      public int SelectedIndex 
      {
         get 
         {
            if (toolBarControl!=null)
               return (toolBarControl as IBdsToolBarComboBox).SelectedItem;
            return StoredSelectedIndex;
         }
         set 
         {
            if (toolBarControl!=null)
               (toolBarControl as IBdsToolBarComboBox).SelectedItem = value;
            else
               StoredSelectedIndex = value;
         }
      }

      public string Text 
      {
         get 
         {
            if (toolBarControl!=null)
               StoredText = (toolBarControl as IBdsToolBarComboBox).Text;
            return StoredText;
         }
         set 
         {
            StoredText = value;
            if (toolBarControl!=null)
               (toolBarControl as IBdsToolBarComboBox).Text=StoredText;
         }
      }

      public int Width 
      {
         get 
         {
            if (toolBarControl!=null)
               StoredWidth = (toolBarControl as IBdsToolBarComboBox).Width;
            return StoredWidth;
         }
         set 
         {
            StoredWidth = value;
            if (toolBarControl!=null)
               (toolBarControl as IBdsToolBarComboBox).Width = StoredWidth;
         }
      }

      /// <summary>
      /// Returns the new item's index. For example, with two stored items and no control,
      /// ArrayList.Add returns 2.
      /// </summary>
      public int AddItem(string item)
      {
         if (toolBarControl!=null)
            return (toolBarControl as IBdsToolBarComboBox).AddItem(item);
         return StoredItems.Add(item);
      }

      public void ClearItems()
      {
         if (toolBarControl!=null)
            (toolBarControl as IBdsToolBarComboBox).ClearItems();
         else
            StoredItems.Clear();
      }
    
      public void RemoveItem(int index)
      {
         if (toolBarControl!=null)
            (toolBarControl as IBdsToolBarComboBox).RemoveItem(index);
         else
            StoredItems.RemoveAt(index);
      }

      /// <summary>
      /// The bound command runs before subscribers to Change are notified.
      /// </summary>
      public override void OnChange()
      {
         if (boundCommand != null) 
            ServiceManager.Commands.InvokeCommand(boundCommand);
         if (Change != null)
            Change(this, new EventArgs());
      }

      public event EventHandler Change;
   }


   internal class ToolBarListComboBox : ToolBarComboBox
   {
      public ToolBarListComboBox(ToolBarCommandBar parent) : base(parent)
      {
      
      }

      protected override int NativeType
      {
         get
         {
            return 3;
         }
      }
   }


   /// <summary>
   /// Toolbar gap that has no caption: the getter always returns an empty string and the setter
   /// discards its value.
   /// </summary>
   internal class ToolBarSpacer : ToolBarControlBase
   {
      public ToolBarSpacer(ToolBarCommandBar parent) : base(parent)
      {
      
      }

      protected override int NativeType
      {
         get
         {
            return 4;
         }
      }

      public override string Caption
      {
         get
         {
            return String.Empty;
         }
         set
         {
         }
      }
   }
