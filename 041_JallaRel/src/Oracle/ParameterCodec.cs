/*
 * Writes a bind parameter's type description into the outgoing message and reads one back into the
 * parameter. WriteMessageCode maps the parameter's type code b to the code that is sent, and
 * chooses flags and a maximum size. It then writes the fields in a fixed order, with extra fields
 * when the session's f() is at least 8000. ReadMessageCode reverses the timestamp and interval
 * code mapping and reads the remaining fields under the same 8000 test. It then stores the code,
 * size and two read values into the parameter's b, c, d and e, and clears f.
 */
using System;
using System.Security.Cryptography;

namespace JallaRel.Oracle
{
	internal class ParameterCodec: MessageBase
	{
		private BindParameter parameter; 
		private bool useDefinedSize; 
        
		public ParameterCodec(BindParameter parameter, bool useDefinedSize, ConnectionSettings settings) 
			:
			base (settings)
		{
			this.parameter = parameter;
			this.useDefinedSize = useDefinedSize;
		}

		public override  void WriteMessageCode()
		{
			// TypeRep starts from the parameter's b and MaxSize from its k. Flags starts at 0x01,
			// most cases add bits, and case 0 replaces it with 0x80.
			byte TypeRep = (byte) parameter.b;
            int MaxSize = parameter.k;
            byte Flags = 0x01;

			switch (TypeRep)
			{
				case 0 :
                    Flags = (byte)(0x80);
					break;

				// Code 5 is sent as 1. The size comes from c, or from k when useDefinedSize is
				// set. It drops by one when above 1, and by another one when session.g() is true.
				// Example: c=100, g() true and k()=30 give 100→99→98, then a cap of 60, and a cap
				// of 10 when j() is 871 or 873.
				case 5 :
                    TypeRep = 1;
					if (useDefinedSize == false)
					{
						MaxSize = parameter.c;

                        if (MaxSize > 1)
						{
							MaxSize--;
                        }

						if (MaxSize > 1 && session.g() == true)
						{
							MaxSize--;
						}
					}
					else
					{
						if (MaxSize > 1)
						{
							MaxSize--;
						}
						if (MaxSize > 1 && session.g() == true)
						{
							MaxSize--;
						}
					}

					if (useDefinedSize == false)
					{
						if (MaxSize > session.k() * 2)
						{
							MaxSize = session.k() * 2;
						}

						if (session.j() == 871 || session.j() == 873)
						{
							if (MaxSize > session.k() / 3)
							{
								MaxSize = session.k() / 3;
							}
						}
					}

					break;

				// Code 97 is sent as 96. Without a defined size, one is subtracted only when g()
				// is false, and the caps are one below those of case 5. Example: c=100, g() false
				// and k()=30 give 99, then 59, and 9 when j() is 873.
				case 97 :
                    TypeRep = 96;
					if (useDefinedSize == false)
					{
						MaxSize = parameter.c;
                        
						if (MaxSize > 1 && session.g() == false)
						{
							MaxSize--;
						}
					}
					else
					{
						if (MaxSize > 1)
						{
                            MaxSize--;
                        }

						if (MaxSize > 1 && session.g() == true)
						{
							MaxSize--;
                        }
                    }

					if (useDefinedSize == false)
					{
						if (MaxSize > session.k() * 2)
						{
							MaxSize = session.k() * 2 - 1;
						}

						if (session.j() == 871 || session.j() == 873)
						{
							if (MaxSize > session.k() / 3)
							{
								MaxSize = session.k() / 3 - 1;
							}
						}
					}

					break;

				// All four codes are sent as 2 with a fixed size of 22, whatever the parameter
				// holds.
				case 2 :
				case 3 :
				case 4 :
				case 6 :
                    TypeRep = 2;
                    MaxSize = 22;
					break;

				case 23:
                    Flags |= 0x0002;

					break;

				case 96:
                    Flags |= 0x0020;
					// A zero size is raised to 1, so this type never goes out with size 0.
					if (MaxSize == 0)
                    {    
                        MaxSize = 1;
                    }

					break;

				case 102:
				case 116: // REFCURSOR
					TypeRep = 102;
					MaxSize = 1;
					break;

				// Timestamp and interval codes are rewritten to 180, 181, 231, 182 and 183, each
				// with a fixed size. ReadMessageCode maps these back to 187, 188, 232, 189 and
				// 190.
				case 187: // TIMESTAMP
					TypeRep = 180;
					MaxSize = 11;
					break;

				case 188: // TIMESTAMP WITH TIME ZONE
					TypeRep = 181;
					MaxSize = 13;
					break;

				case 232: // TIMESTAMP WITH LOCAL TIME ZONE
					TypeRep = 231;
					MaxSize = 11;
					break;


				case 189: // INTERVAL YEAR TO MONTH
					TypeRep = 182;
					MaxSize = 5;
					break;

				case 190: // INTERVAL DAY TO SECOND
					TypeRep = 183;
					MaxSize = 11;
					break;
			}

			int cs = parameter.x;

			// A positive x adds flag 0x40 and is also written after the size. Zero or a negative
			// value leaves the flag clear.
			if (cs > 0)
            {
				Flags |= 0x0040;
            }

			// The order of these writes is the field layout: code, flags, two zero bytes, size, x,
			// zero.
			output.a(TypeRep);
            output.a(Flags);
            output.a((byte)0);
            output.a((byte)0);
            output.b(MaxSize);
            output.b(cs);
            output.b(0);

			// The reader uses the same f() >= 8000 test, so both sides must agree on whether these
			// trailing fields exist.
			if (session.f() >= 8000)
			{
				output.b((byte[]) null);
				output.a((ushort)0);
				output.b(0);

				// The final byte is the parameter's g only for code 112 with a non-zero g. Every
				// other case writes 1.
				if ((parameter.g == 0) || (TypeRep != 112))
                {
					output.a((byte)1);
                }
				else
                {
					output.a((byte)parameter.g);
                }
				
			}
		}

		public override  void ReadMessageCode()
		{
			byte _dty= input.a();

			switch (_dty)
			{
				case 180:
					_dty = 187;
					break;

				case 181:
					_dty = 188;
					break;

				case 231:
					_dty = 232;
					break;

				case 182:
					_dty = 189;
					break;

				case 183:
					_dty = 190;
					break;
			}

            // The second byte is read only to advance past it, and is discarded.
            input.a();
 
			byte scale = input.a();

			short csid;

			// For code 2 this value is read with l(); for all other codes it is a single byte.
			if (_dty == 2)
            {
				csid = (short)input.l();
            }
			else
            {
				csid = input.a();
            }

			// For these four codes the byte already read as scale is moved into csid, and the next
			// byte becomes scale. Code 189 is not in this list.
			switch (_dty)
			{
				case 187:
				case 188:
				case 190:
				case 232:
					csid = scale;
					scale = input.a();
					break;

				default:
					break;
			}

			int max_size = input.c();

			switch (_dty)
			{
				// Codes 12 and 156 always end up with size 7, whatever size was read.
				case 12 :
				case 156:
					max_size = 7;
					break;

				default:
					break;
			}

            // Two values are read and discarded so that the next field lines up.
            input.c();
            input.c();

			if (session.f() >= 8000)
			{
				input.b();
				input.l();
				input.l();
				parameter.g = input.a();
			}

			parameter.b = _dty;
			parameter.c = max_size;
			parameter.d = scale;
			parameter.e = csid;
			// f is reset to 0 on every read.
			parameter.f = 0;
		}

    	[System.Runtime.CompilerServices.SpecialName]
		public BindParameter GetParameter()
        {
            return parameter;
        }
	}
}
