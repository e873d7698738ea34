/*
 * Reads characters from a stack of text readers. Poke and PokeReader push input in front of
 * anything still pending. Read and Peek use the newest reader first, drop readers that are used
 * up, and return -1 once none remain.
 */
using System.IO;
using System.Collections;

namespace DevExpress.XtraEditors.Mask
{
	internal class PokeableReader {
		private ArrayList readers = new ArrayList();

		public PokeableReader() {
		}
		public PokeableReader(TextReader firstReader) : this() {
			PokeReader(firstReader);
		}
		public void PokeReader(TextReader reader) {
			readers.Insert(0, reader);
		}
		public void Poke(string nextInput) {
			PokeReader(new StringReader(nextInput));
		}

		public int Read() {
			while(readers.Count > 0) {
				int ch = ((TextReader)readers[0]).Read();
				if(ch >= 0)
					return ch;
				readers.RemoveAt(0);
			}
			return -1;
		}

		public int Peek() {
			while(readers.Count > 0) {
				int ch = ((TextReader)readers[0]).Peek();
				if(ch >= 0)
					return ch;
				readers.RemoveAt(0);
			}
			return -1;
		}
	}
}
