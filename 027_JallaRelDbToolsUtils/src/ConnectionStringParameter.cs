/*
 * Holds one connection-string entry as its name, its value, its total length and the offset where
 * the value starts; the copy constructor duplicates all four fields.
 */
namespace JallaRel.DbTools.Utils {
	internal class ConnectionStringParameter {
		public ConnectionStringParameter(string name, string val, int length, int valueOffset) {
			m_name = name;
			m_value = val;
			m_length = length;
			if (valueOffset == 0) {
				m_valueOffset = name.Length + 1;
			}
			else
				m_valueOffset = valueOffset;
		}

		public ConnectionStringParameter(ConnectionStringParameter from) {
			m_name = from.m_name;
			m_value = from.m_value;
			m_length = from.m_length;
			m_valueOffset = from.m_valueOffset;
		}

		public string Name {
			get {return m_name;}
		}

		public string Value {
			get {return m_value;}
			set {m_value = value;}
		}

		public int Length {
			get {return m_length;}
			set {m_length = value;}
		}

		public int ValueOffset {
			get {return m_valueOffset;}
		}

		public int ValueLength {
			// Length minus offset minus one. With name "Server" and offset 0 passed, offset
			// becomes 7, so Length 20 gives ValueLength 12, and setting 12 restores Length 20.
			get {return m_length - m_valueOffset - 1;}
			set {m_length = value + m_valueOffset + 1;}
		}

		string m_name;
		string m_value;
		int    m_length;
		int    m_valueOffset;
	}
}
