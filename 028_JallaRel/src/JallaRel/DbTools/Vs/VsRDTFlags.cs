/*
 * Flag bits for locking, unlocking and saving documents, along with masks that pick out groups of
 * those bits.
 */
using System;

namespace JallaRel.DbTools.Vs
{
  [Flags]
  public enum VsRDTFlags
  {
    NoLock = 0,
    ReadLock = 1,
    EditLock = 2,
    RequestUnlock = 4,
    DontSaveAs = 8,
    NonCreatable = 16,
    DontSave = 32,
    /// <summary>
    /// CantSave is 40, which is DontSaveAs (8) plus DontSave (32).
    /// </summary>
    CantSave = 40,
    DontAutoOpen = 64,
    CaseSensitive = 128,
    Unlock_NoSave = 256,
    Unlock_SaveIfDirty = 512,
    Unlock_PromptSave = 1024,
    Lock_WeakEditLock = 2048,
    VirtualDocument = 4096,
    ProjSlnDocument = 8192,
    PlaceHolderDoc = 16384,
    CanBuildFromMemory = 32768,
    DontAddToMRU = 65536,
    /// <summary>
    /// LOCKMASK is 7, which covers ReadLock, EditLock and RequestUnlock. SAVEMASK and
    /// LOCKUNLOCKMASK are both 3840, the bits 256 through 2048. DOCMASK is -3848, which equals
    /// ~3847: every bit outside those two masks.
    /// </summary>
    LOCKMASK = 7,
    SAVEMASK = 3840,
    DOCMASK = -3848,
    LOCKUNLOCKMASK = 3840
  }
}
