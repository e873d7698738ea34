/*
 * Holds four optional SSL text settings, each read back as an empty string while unset, and
 * reports every accepted change to subscribers of an internal event. Each setter compares the new
 * value with what the getter returns, stores it, then calls OnPropertyChanged with a fixed display
 * key and the new value. HasAnySslOption lets callers ask whether any setting is non-empty.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[global::System.ComponentModel.TypeConverter(typeof(DescriptorConverter))]
public sealed partial class SslOptions
{
    private string sslCipherList;
    private string sslCaCert;
    private string sslCert;
    private string sslKey;
    private SslOptionsChangedHandler propertyChanged;

    public string SslCipherList
    {
        get
        {
            if (sslCipherList == null)
                return String.Empty;
            return sslCipherList;
        }
        set
        {
            // Because the comparison uses the getter rather than the field, assigning an empty
            // string to an unset option counts as no change: the field stays null and no event is
            // raised.
            if (SslCipherList != value)
            {
                this.sslCipherList = value;
                OnPropertyChanged("SSL Cipher List", value);
            }
        }
    }

    public string SslCaCert
    {
        get
        {
            if (sslCaCert == null)
                return String.Empty;
            return sslCaCert;
        }
        set
        {
            if (SslCaCert != value)
            {
                this.sslCaCert = value;
                OnPropertyChanged("SSL CA Cert", value);
            }
        }
    }

    public string SslCert
    {
        get
        {
            if (sslCert == null)
                return String.Empty;
            return sslCert;
        }
        set
        {
            if (SslCert != value)
            {
                this.sslCert = value;
                OnPropertyChanged("SSL Cert", value);
            }
        }
    }

    public string SslKey
    {
        get
        {
            if (sslKey == null)
                return String.Empty;
            return sslKey;
        }
        set
        {
            if (SslKey != value)
            {
                this.sslKey = value;
                OnPropertyChanged("SSL Key", value);
            }
        }
    }

    public override string ToString()
    {
        return "SslOptions";
    }

    /// <summary>
    /// True when at least one of the four getters returns a non-empty string; since the getters
    /// turn null into an empty string, unset options count as absent.
    /// </summary>
    internal bool HasAnySslOption()
    {
        return
            SslCipherList != "" ||
            SslCaCert != "" ||
            SslCert != "" ||
            SslKey != "";
    }

    /// <summary>
    /// The change is raised only when a handler is attached; with none, the new value is stored
    /// without notice.
    /// </summary>
    private void OnPropertyChanged(string key, object value)
    {
        if (this.propertyChanged != null)
            this.propertyChanged(key, value);
    }

    internal event SslOptionsChangedHandler PropertyChanged
    {
        // The accessors are synchronized on this instance, so concurrent subscribe and unsubscribe
        // calls cannot lose a handler while the delegate is combined.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.propertyChanged += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.propertyChanged -= value;
        }
    }
}
