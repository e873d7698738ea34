/*
 * Routes named commands to registered invoke and update callbacks, grouped by command group.
 * Registration builds a two-level table, from group hash to a table from name hash to a callback
 * pair, and the update and invoke paths walk the same two levels to find that pair. The static
 * methods forward to one shared instance created on first access. A command must be registered
 * before it is updated or invoked, or the lookup returns a status without running any callback.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Windows.Forms;
using JallaRel.DbTools.Interfaces;

namespace JallaRel.DbTools.Utils
{
   /// <summary>
   /// Helps implementing <see cref="T:JallaRel.DbTools.Interfaces.ICommandTarget" />.
   /// See also <see cref="T:JallaRel.DbTools.Interfaces.ICommand" />.
   /// </summary>
   [CLSCompliant(false)]
   public class CommandTargetHelper : ICommandTarget
   {
      /// <summary>
      /// Holds the two callbacks for one command; either may be null, and the lookup then returns
      /// SUCCESS without calling anything.
      /// </summary>
      private class Handlers
      {
         public CommandHandler Invoke;
         public CommandHandler Update;

         public Handlers(CommandHandler invoke, CommandHandler update)
         {
            this.Invoke = invoke;
            this.Update = update;
         }
      }

      /// <summary>
      /// Maps group hash codes to Hashtables of name hash codes to Handlers; null until the first
      /// registration.
      /// </summary>
      private Hashtable fGroups;
      private static CommandTargetHelper fDefault;

      public static void RegisterHandlers(string commandName, string
         commandGroup, CommandHandler invoke, CommandHandler update)
      {
         CommandTargetHelper.Default.RegisterCommandHandlers(
            commandName, commandGroup, invoke, update);
      }

      public static CommandStatus Update(ICommand command)
      {
         return CommandTargetHelper.Default.UpdateCommand(command);
      }

      public static CommandStatus Invoke(ICommand command)
      {
         return CommandTargetHelper.Default.InvokeCommand(command);
      }

      public static CommandTargetHelper Default
      {
         get
         {
            if (fDefault == null)
            {
               fDefault = new CommandTargetHelper();
            }
            return fDefault;
         }
      }

      public void RegisterCommandHandlers(string commandName, string
         commandGroup, CommandHandler invoke, CommandHandler update)
      {
         Hashtable handlers;
         if (fGroups == null)
            fGroups = new Hashtable();

         // Keys are hash codes rather than the strings, so a null group or name throws here and
         // lookups match by hash.
         int groupKey = commandGroup.GetHashCode();
         handlers = fGroups[groupKey] as Hashtable;
         if (handlers == null)
         {
            handlers = new Hashtable();
            fGroups[groupKey] = handlers;
         }

         // Hashtable.Add throws ArgumentException if the same name hash is already registered in
         // this group.
         handlers.Add(commandName.GetHashCode(), new Handlers(invoke, update));
      }

      public CommandStatus UpdateCommand(ICommand command)
      {
         // ERROR is returned when nothing is registered yet or the group is unknown; an unknown
         // name in a known group gives COMMAND_NOT_IMPLEMENTED.
         CommandStatus result = CommandStatus.ERROR;
         if (fGroups != null)
         {
            Hashtable handlers;
            handlers = fGroups[command.Group.GetHashCode()] as Hashtable;
            if (handlers != null)
            {
               Handlers commandHandlers;
               commandHandlers = handlers[command.Name.GetHashCode()] as Handlers;
               if (commandHandlers != null)
               {
                  // The callback receives SUCCESS by reference and may overwrite it before it is
                  // returned.
                  result = CommandStatus.SUCCESS;
                  if (commandHandlers.Update != null)
                     commandHandlers.Update(command, ref result);
               }
               else
                  result = CommandStatus.COMMAND_NOT_IMPLEMENTED;
            }
         }
         return result;
      }

      public CommandStatus InvokeCommand(ICommand command)
      {
         CommandStatus result = CommandStatus.ERROR;
         if (fGroups != null)
         {
            Hashtable handlers;
            handlers = fGroups[command.Group.GetHashCode()] as Hashtable;
            if (handlers != null)
            {
               Handlers commandHandlers;
               commandHandlers = handlers[command.Name.GetHashCode()] as Handlers;
               if (commandHandlers != null)
               {
                  // Same lookup as UpdateCommand, but this runs the Invoke callback.
                  result = CommandStatus.SUCCESS;
                  if (commandHandlers.Invoke != null)
                     commandHandlers.Invoke(command, ref result);
               }
               else
                  result = CommandStatus.COMMAND_NOT_IMPLEMENTED;
            }
         }
         return result;
      }
   }
}
