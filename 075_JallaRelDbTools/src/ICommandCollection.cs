/*
 * Contract for a collection of commands looked up by name. A command can be built from a name,
 * text, tooltip, image and two handlers, or added and removed as a ready object.
 */
using System;
using System.Drawing;
using System.Collections;

namespace JallaRel.DbTools{
  public interface ICommandCollection : ICollection {

    new ICommand this[string name] { get; }

    /// <summary>
    /// Builds a command from these parts, adds it, and returns it.
    /// </summary>
    ICommand Add(string name, string text, string toolTip, Image image, 
                 EventHandler invokeHandler, EventHandler updateHandler);
    void Add(ICommand command);
    void Remove(ICommand command);
  }
}
