/*
 * Wraps proxy connection failures in their own exception type and holds SSH connection settings
 * that can be edited in a property grid and written out by a designer. SshOptions stores host,
 * port, user and password, reports each real change through PropertyChanged, and reads unset
 * strings back as empty. SshOptionsConverter lets design-time serialization rebuild an SshOptions
 * by calling its four-argument constructor with the current values.
 */
using System;
using System.Net.Sockets;
using System.Data.Common;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

using JallaRel;
using JallaRel.Common;

namespace JallaRel.MySql
{
    #region MyDirect

	[ Serializable ]
	public class ProxyException : Exception
	{
		/// <summary>
		/// Only the message of e is passed on; e itself is not kept as the inner exception, so its
		/// type and stack trace are lost.
		/// </summary>
		public ProxyException(Exception e) : base(e.Message)
		{
		}

		/// <summary>
		/// Needed so the [Serializable] exception can be rebuilt from serialized data.
		/// </summary>
		protected ProxyException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

	}

	#endregion

	#region SSHDriver
	[ TypeConverter(typeof(SshOptionsConverter)) ]
	public sealed partial class SshOptions
	{
		internal const int DefaultPort = 22;

		private int _port;
		private string _host;
		private string _user;
		private string _password;

		#region Constructors

		public SshOptions()
		{
			// Matches DefaultPort, so a fresh instance shows no change from the default.
			_port = 22;
		}

		public SshOptions(string user, string password)
		{
			_port = 22;
			_user = user;
			_password = password;
		}

		public SshOptions(string host, string user, string password)
		{
			_host = host;
			_port = 22;
			_user = user;
			_password = password;
		}

		public SshOptions(string host, int port, string user, string password)
		{
			_host = host;
			_port = port;
			_user = user;
			_password = password;
		}
		#endregion

		#region Properties

		[ Browsable(true)]
		[ RefreshProperties(RefreshProperties.Repaint)]
		[ DefaultValue("")]
		[ JallaRel.Common.LocalizedName("SshOptions_Host")]
		public string Host 
		{
			get 
			{ 
				if (_host == null)
					return string.Empty;
				return _host; 
			}
			set
			{ 
				// The getter maps null to empty, so assigning "" to an unset host changes nothing
				// and raises no event; only a real change reaches Call.
				if (Host != value)
				{
					_host = value;
					Call("SSH Host", value);
				}
			}
		}

		[ Browsable(true)]
		[ RefreshProperties(RefreshProperties.Repaint)]
		[ DefaultValue(DefaultPort)]
		[ JallaRel.Common.LocalizedName("SshOptions_Port")]
		public int Port 
		{
			get { return _port; }
			set
			{ 
				if (Port != value)
				{
					_port = value;
					Call("SSH Port", value);
				}
			}
		}

		[ Browsable(true)]
		[ RefreshProperties(RefreshProperties.Repaint)]
		[ DefaultValue("")]
		[ JallaRel.Common.LocalizedName("SshOptions_User")]
		public string User 
		{
			get {
				if (_user == null)
					return string.Empty;
				return _user;
			}
			set {
				if (User != value)
				{
					_user = value;
					Call("SSH User", value);
				}
			}
		}

		[ Browsable(true)]
		[ RefreshProperties(RefreshProperties.Repaint)]
		[ DefaultValue("")]
		[ JallaRel.Common.LocalizedName("SshOptions_Password")]
		public string Password 
		{
			get 
			{
				if (_password == null)
					return string.Empty;
				
				return _password; 
			}
			set
			{ 
				if (Password != value)
				{
					_password = value;
					Call("SSH Password", value);
				}
			}
		}
		#endregion

		#region General Methods

		public override string ToString() 
		{
			return "SshOptions";
		}

		/// <summary>
		/// True when any value differs from its default, so a designer writes the options only once
		/// something was set; for example, Port 2222 alone is enough.
		/// </summary>
		internal bool ShouldSerialize()
		{
			return (Host != "" || User != "" || Port != 22 || Password != "");
		}

		#endregion

		#region Event

		internal event Invoke PropertyChanged;

		/// <summary>
		/// Handlers get a label such as "SSH Port" and the new value; with no subscribers the
		/// change is silent.
		/// </summary>
		void Call(string name, object value)
		{
			if(PropertyChanged != null) PropertyChanged(name, value);
		}

		#endregion

	}

	internal class SshOptionsConverter : ExpandableObjectConverter
	{
		public SshOptionsConverter()
		{
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
				throw new ArgumentException("Invalid destination type");

			// Describes the object as a call to the (host, port, user, password) constructor with
			// its current values, so generated code can recreate it; any other target type falls
			// through to the base converter.
			if (destinationType == typeof(InstanceDescriptor) && value is SshOptions)
			{
				SshOptions options = (SshOptions)value;
				ConstructorInfo ctor = typeof(SshOptions).GetConstructor(
					new Type[] { typeof(string), typeof(int), typeof(string), typeof(string) });

				if (ctor != null)
				{
					object[] args = new object[] { options.Host, options.Port, options.User, options.Password };
					return new InstanceDescriptor(ctor, args);
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}


	#endregion
}
