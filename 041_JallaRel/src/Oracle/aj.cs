/*
 * Translates queue settings to and from their text forms, and prepares schema-qualified object
 * names. SplitQualifiedName cuts a name at its first dot outside quotes and can strip one
 * enclosing quote pair from each part. RequiresQuoting and NormalizeIdentifier decide whether a
 * name is emitted wrapped in double quotes or uppercased. The enum helpers map each setting to a
 * fixed keyword or back, falling to a fixed default on unmatched input. A separate converter lets
 * design-time serialization rebuild an enqueue options object through its four-argument
 * constructor.
 */
namespace JallaRel.Oracle {
    using System;
    using System.ComponentModel;

    using JallaRel.Oracle;
    using System.Globalization;


    /// <summary>
    /// Holds only static helpers and no state, so its methods can be called in any order.
    /// </summary>
    internal class OracleQueueHelper
    {
        public OracleQueueHelper() {}

        /// <summary>
        /// Throws ArgumentException for a null or empty name; schema comes back null when no
        /// unquoted dot separates two parts.
        /// </summary>
        public static void SplitQualifiedName(string name, out string schema, out string objectName, bool unquote) {
            if (name == null || name.Length == 0)
                throw new ArgumentException("name"); 

            int length = name.Length;
            // Scan state: '\0' while outside quotes, the opening quote character while inside a
            // quoted run, and 's' once the separating dot is found, which stops the loop.
            char ch = '\0';

            int i = 0;

            // On exit i points just past the first unquoted dot, or equals the length if none was
            // found. For "HR.\"A.B\"" the loop stops with i = 3, because the dot inside the double
            // quotes is ignored.
            while (i < length && ch != 's') {
                switch (name[i]) {
                    case '"':
                        ch = ch == '"' ? '\0' : '"';
                        break;
                    case '.':
                        if (ch == '\0') {
                            ch = 's';
                        }
                        break;
                    case '`':
                        ch = ch == '`' ? '\0' : '`';
                        break;
                }
                i += 1;
            }
            
            // A dot in the last position also leaves i equal to the length, so "HR." keeps the
            // whole text as objectName with a null schema.
            if (i != name.Length) {
                // i - 1 drops the dot itself: with i = 3, "HR.\"A.B\"" gives schema "HR" and
                // objectName "\"A.B\"".
                schema = name.Substring(0, i - 1);
                objectName = name.Substring(i,name.Length - i);
            }

            else {
                schema = null;
                objectName = name;
            }

            if (unquote) {
                schema = StripQuotes(schema);
                objectName = StripQuotes(objectName);
            }
        }

        /// <summary>
        /// Removes one pair of matching backquotes or double quotes from the two ends; a null or
        /// empty name, or one without such a pair, is returned unchanged.
        /// </summary>
        private static string StripQuotes(string name) {
            if (name != null && name.Length != 0) {
                int lastIndex = name.Length - 1;
                if (name[0] == '`' && name[lastIndex] == '`') {
                    name = name.Remove(lastIndex, 1);
                    name = name.Remove(0, 1);
                    return name;
                }
                if (name[0] == '"' && name[lastIndex] == '"') {
                    name = name.Remove(lastIndex, 1);
                    name = name.Remove(0, 1);
                    return name;
                }
            }

            return name;
        }

        /// <summary>
        /// Returns true for names that cannot be written bare: surrounding whitespace, lowercase
        /// letters, characters other than letters, digits, '_' and '$', or only digits.
        /// </summary>
        public static bool RequiresQuoting(string name) {
            if (name == null) {
                throw new ArgumentNullException("name"); 
            }

            // A name that is already quoted needs no further quoting, so the remaining checks are
            // skipped.
            if(OracleQueueHelper.IsQuoted( name))
                return false;
           
            char BACKQUOTE = '`';
            char DOUBLEQUOTE = '"';
            char c = '\0';
            
            string str = name.Trim();
            
            // Trim changes the string only when there is leading or trailing whitespace, so " Q"
            // returns true here.
            if (str != name) 
                  return true;

            //  Check if its a reserved keyword
            if (o.s[str.ToUpper(CultureInfo.InvariantCulture)] != null) 
                     return true;

            int length = str.Length;
            if (length > 0) {
                
                //  If first and last characters are not both backquotes or double quotes
                if ((str[0] != BACKQUOTE) || (str[length - 1] != BACKQUOTE)) {
                    if ((str[0] != DOUBLEQUOTE) || (str[length - 1] != DOUBLEQUOTE)) {
                        // Any lowercase letter forces quoting, because uppercasing would change
                        // the name: "Orders" becomes "ORDERS" and returns true.
                        if (str.ToUpper(CultureInfo.InvariantCulture) != str)
                            return true;
                        
                        bool allDigits = true;
                        
                        for (int i = 0; i < length; i++) {
                            c = str[i];
                            
                            // allDigits stays true only if every character is a digit, so "123"
                            // returns true below while "Q123" does not.
                            if (allDigits && !char.IsDigit(c)) 
                                     allDigits = false;
                            
                            // Any other character, such as the '-' in "MY-Q", forces quoting at
                            // once; "MY_Q$1" passes both character checks.
                            if (!char.IsLetterOrDigit(c) && c != '_' && c != '$') 
                                     return true;
                        }

                        //  Check for all numeric names
                        if (allDigits)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Requires more than two characters, so an empty pair such as "\"\"" is not treated as
        /// quoted.
        /// </summary>
        public static bool IsQuoted(string name) {
            if (name !=null && name!="") {
                int length = name.Length;
                if (length > 2 && ((name[0]=='`' && name[length - 1]=='`') || (name[0]=='\"' && name[length - 1] == '\"')))
                    return true;
            }
          return false;
        }

        /// <summary>
        /// Quoted output keeps the original casing, so "orders" becomes "\"orders\""; a null name
        /// reaches RequiresQuoting and throws ArgumentNullException.
        /// </summary>
        public static string NormalizeIdentifier(string name) {
            if(OracleQueueHelper.RequiresQuoting(name))
                return "\"" +name+"\"";
            return name.ToUpper(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Values outside the four named orders map to an empty string.
        /// </summary>
        public static string SortOrderToString(OracleQueueSortOrder sortOrder) {
            switch(sortOrder) {
                case OracleQueueSortOrder.Priority:
                    return "PRIORITY";
                case OracleQueueSortOrder.EnqueueTime:
                    return "ENQ_TIME";
                case OracleQueueSortOrder.PriorityEnqueueTime:
                    return "PRIORITY,ENQ_TIME";
                case OracleQueueSortOrder.EnqueueTimePriority:
                    return "ENQ_TIME,PRIORITY";
            }
            return "";
        }

        /// <summary>
        /// Matching ignores case but is otherwise exact, including the single space after each
        /// comma; other text, such as "PRIORITY,ENQUEUE_TIME" without the space, gives EnqueueTime.
        /// </summary>
        public static OracleQueueSortOrder ParseSortOrder(string value) {
            switch(value.ToUpper(CultureInfo.InvariantCulture)) {
                case "PRIORITY":
                    return OracleQueueSortOrder.Priority;
                case "ENQUEUE_TIME":
                    return OracleQueueSortOrder.EnqueueTime;
                case "PRIORITY, ENQUEUE_TIME":
                    return OracleQueueSortOrder.PriorityEnqueueTime;
                case "ENQUEUE_TIME, PRIORITY":
                    return OracleQueueSortOrder.EnqueueTimePriority;
            }
            return OracleQueueSortOrder.EnqueueTime;
        }

        /// <summary>
        /// Default and any unmatched value both give an empty string.
        /// </summary>
        public static string CompatibleToString(OracleQueueCompatible compatible) {
            switch(compatible)  {
                case OracleQueueCompatible.Default:
                    return "";
                case OracleQueueCompatible.ver80:
                    return "8.0";
                case OracleQueueCompatible.ver81:
                    return "8.1";
                case OracleQueueCompatible.ver100:
                    return "10.0";
            }

            return "";
        }

        /// <summary>
        /// Unmatched values fall back to "ALL", the same text as OracleQueuePrivilege.All.
        /// </summary>
        public static string PrivilegeToString(OracleQueuePrivilege privilege) {
            switch(privilege) {
                case OracleQueuePrivilege.Enqueue:
                    return "ENQUEUE";
                case OracleQueuePrivilege.Dequeue:
                    return "DEQUEUE";
                case OracleQueuePrivilege.All:
                    return "ALL";
            }

            return "ALL";
        }

        /// <summary>
        /// Unmatched values fall back to "MANAGE_ANY", the same text as ManageAny.
        /// </summary>
        public static string SystemPrivilegeToString(OracleQueueSystemPrivilege privilege) {
            switch(privilege) {
                case OracleQueueSystemPrivilege.EnqueueAny:
                    return "ENQUEUE_ANY";
                case OracleQueueSystemPrivilege.DequeueAny:
                    return "DEQUEUE_ANY";
                case OracleQueueSystemPrivilege.ManageAny:
                    return "MANAGE_ANY";
             }

            return "MANAGE_ANY";
        }

        /// <summary>
        /// Case-insensitive; empty text and any unrecognized text both map to None.
        /// </summary>
        public static OracleQueueMessageGrouping ParseMessageGrouping(string value) {
            switch(value.ToUpper(CultureInfo.InvariantCulture)) {
                case "":
                case "NONE":
                    return OracleQueueMessageGrouping.None;
                case "TRANSACTIONAL":
                    return OracleQueueMessageGrouping.Transactional;
            }

            return OracleQueueMessageGrouping.None;
        }

        /// <summary>
        /// Matches by prefix, so "10.0.2" gives ver100 and "8.1.7" gives ver81, while "9.2" gives
        /// Default. No two of the three prefixes can match the same string, so the order of checks
        /// does not change the result.
        /// </summary>
        public static OracleQueueCompatible ParseCompatible(string value) {
            if (value.StartsWith("10.0"))
                return OracleQueueCompatible.ver100;

            if(value.StartsWith ("8.0"))
                return OracleQueueCompatible.ver80;

            if (value.StartsWith("8.1"))
                return OracleQueueCompatible.ver81;
            
            return OracleQueueCompatible.Default;
        }
    }

    // Converts a OracleQueueEnqueueOptions object to a InstanceDescriptor.
    // Used for design-time serialization.
    internal class OracleQueueEnqueueOptionsConverter: ExpandableObjectConverter {
        public OracleQueueEnqueueOptionsConverter() {}
        
        /// <summary>
        /// Reporting InstanceDescriptor support lets design-time serializers call ConvertTo below
        /// for that destination.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                return true;
            
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            if (destinationType == null)
                throw new ArgumentException("Invalid destination type");
            
            // if the destination is an InstanceDescriptor and the object
            // to convert is a OracleQueueEnqueueOptions then construct an InstanceDescriptor
            // for this object
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is OracleQueueEnqueueOptions) {
                OracleQueueEnqueueOptions options = (OracleQueueEnqueueOptions) value;

                // The values in the descriptor's argument array must follow this parameter order;
                // if no such constructor exists, control falls through to the base conversion.
                System.Reflection.ConstructorInfo ctorInfo = typeof(OracleQueueEnqueueOptions).GetConstructor(new Type[]{typeof(OracleQueueVisibility), 
                                            typeof(OracleQueueSequenceDeviation), typeof(string), typeof(OracleQueueDeliveryMode)});
                if (ctorInfo != null) 
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ctorInfo, 
                                new object[]{options.Visibility, options.SequenceDeviation, options.Transformation, options.DeliveryMode});
            }

            // Handles every other destination type and any value that is not an enqueue options
            // object.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
