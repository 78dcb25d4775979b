/*
 * Flashes firmware into a target board over MainForm's serial port, then optionally uploads a
 * block of display messages. FullUpgrade drives the sequence. A handshake picks one of four boot
 * codes, and with it one of four hex buffers. A Device table lookup gives the family, the Intel
 * HEX text is parsed into the Memory array of MemoryRow objects, and program rows are written and
 * read back. Configuration words and a reset follow, then, when BufferDisplay is non-empty, a
 * framed text protocol at 115200 baud. Every reply wait polls the shared iStato field, which a
 * one-shot timer moves to Timeout; results go to the OnProgramming event, the console and
 * MainForm.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Threading;
using System.Runtime.CompilerServices;

namespace MelvoRix
{
	public class Programmer 
	{
		#region Const
		/// <summary>
		/// A program row holds this many instructions, sent as three bytes each and spanning two
		/// address units each. A 512-instruction row is therefore 1536 bytes on the wire and 1024
		/// units of address space; a 32-instruction row is 96 bytes and 64 units.
		/// </summary>
		public const int PM33F_ROW_SIZE		= 512;
		public const int PM30F_ROW_SIZE		= 32;
		public const int EE30F_ROW_SIZE		= 16;

		/// <summary>
		/// These are row counts, not bytes. Memory holds PM_SIZE program rows, then EE_SIZE (8*16 =
		/// 128) EEPROM rows, then CM_SIZE configuration rows, 1672 in all, in that index order.
		/// </summary>
		public const int PM_SIZE				= 1536;
		public const int EE_SIZE				= 8*EE30F_ROW_SIZE;
		public const int CM_SIZE				= 8;
		#endregion
		

		#region command
		/// <summary>
		/// Single-byte opcodes of the flash phase, sent raw by WriteCommBlock; the board answers
		/// COMMAND_ACK where a step succeeds.
		/// </summary>
		public const byte COMMAND_ACK			= 1;
		public const byte COMMAND_READ_PM		= 2;
		public const byte COMMAND_WRITE_PM		= 3;
		public const byte COMMAND_WRITE_EE		= 5;
		public const byte COMMAND_WRITE_CM		= 7;
		public const byte COMMAND_RESET			= 8;
		public const byte COMMAND_READ_ID		= 9;
		public const byte COMMAND_SAVE_CB		= 10;
		public const byte COMMAND_INIT			= 15;
		#endregion

		
		#region property
		/// <summary>
		/// Subscribers get FullUpgrade's outcome (Ok, Error, TimeoutError, PortError or Interrupt)
		/// through the handler kept in d; the Synchronized add and remove lock the Programmer
		/// instance.
		/// </summary>
		public event ProgEventHandler OnProgramming
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add{d += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{d -= value;}
		}
		
		/// <summary>
		/// Buffer through Buffer3 hold Intel HEX text as bytes. SendHexFile reads the one whose
		/// index equals TipoTastiera, the boot code Init got acknowledged, and only Buffer feeds
		/// Checksum and TestProgramFile.
		/// </summary>
		public byte[] Buffer
		{
			get{return m_Buffer;}
			set{m_Buffer = value;}
		}

		public byte[] Buffer1
		{
			get{return m_Buffer1;}
			set{m_Buffer1 = value;}
		}

		public byte[] Buffer2
		{
			get{return m_Buffer2;}
			set{m_Buffer2 = value;}
		}

		public byte[] Buffer3
		{
			get{return m_Buffer3;}
			set{m_Buffer3 = value;}
		}

		/// <summary>
		/// Binary message image for the message phase: a 10-byte header, then records of a 3-byte
		/// start address, a 3-byte length and the payload. FullUpgrade runs that phase only when
		/// the array has bytes.
		/// </summary>
		public byte[] BufferDisplay
		{
			get{return m_BufferDisplay;}
			set{m_BufferDisplay = value;}
		}

		/// <summary>
		/// Four-byte sequences that Init sends after the first ACK, tried in the order BootCode,
		/// BootCode1, BootCode2, BootCode3 until one is acknowledged.
		/// </summary>
		public byte[] BootCode
		{
			get{return m_BootCode;}
			set{m_BootCode = value;}
		}

		public byte[] BootCode1
		{
			get{return m_BootCode1;}
			set{m_BootCode1 = value;}
		}

		public byte[] BootCode2
		{
			get{return m_BootCode2;}
			set{m_BootCode2 = value;}
		}

		public byte[] BootCode3
		{
			get{return m_BootCode3;}
			set{m_BootCode3 = value;}
		}

		/// <summary>
		/// Adds every byte of Buffer as an unsigned value, reduces the total mod 65535 and prints
		/// it as four upper-case hex digits; a null Buffer gives "0000". For example bytes 0x01,
		/// 0x02 and 0xFF sum to 258, shown as "0102".
		/// </summary>
		public string Checksum
		{
			get
			{
				if (Buffer == null)
					return "0000";

				int checksum = 0;
				for (int i=0;i<Buffer.Length;i++)
					checksum += Buffer[i];
				checksum %= 65535;

				return String.Format("{0:x4}", checksum).ToUpper();
			}
		}
		#endregion


		#region variabili private
		/// <summary>
		/// Backing delegate for OnProgramming; each place that raises it checks for null first, so
		/// an upgrade with no subscriber runs silently apart from console and MainForm output.
		/// </summary>
		private ProgEventHandler		d;				// Evento avanzamento programmazione
	
		/// <summary>
		/// Shared by every wait loop and by TimerProc. Loops spin while it is WaitRxData, a
		/// complete reply sets StandBy under lock(time), and the timer sets Timeout. FullUpgrade
		/// reads the value left behind to choose TimeoutError or Error.
		/// </summary>
		private StatoConnessione		iStato;			// Stato della comunicazione con il dispositivo
		/// <summary>
		/// One-shot timeout timer, armed with Change(ms, -1) before a wait and disarmed with
		/// Change(-1, 1000) after; the same object is the lock shared with TimerProc.
		/// </summary>
		private System.Threading.Timer	time;			// Timer per problemi di timout nella ricezione
		/// <summary>
		/// Text reply of the message phase. WriteComm clears it before each frame, so the ".\r\n"
		/// search only sees the reply to the latest frame.
		/// </summary>
		private StringBuilder			sbRisposta;		// Dati ricevuti (distribuiti nell'arco di tempo)
		/// <summary>
		/// Filled by SendHexFile and then read by VerifyProgramming and WriteConfiguration through
		/// the PM_SIZE/EE_SIZE/CM_SIZE layout; until SendHexFile runs, every element is null.
		/// </summary>
		private MemoryRow				[]Memory = new MemoryRow[PM_SIZE + EE_SIZE + CM_SIZE];		// Memoria del dispositivo
		private byte					[]m_Buffer;			// Codice hex buffer
		private byte					[]m_Buffer1;		// Codice hex buffer1
		private byte					[]m_Buffer2;		// Codice hex buffer2
		private byte					[]m_Buffer3;		// Codice hex buffer3
		private byte[]					m_BufferDisplay;	// Codice messaggi testo
		private byte					[]m_BootCode;		// BootLoader
		private byte					[]m_BootCode1;		// BootLoader1
		private byte					[]m_BootCode2;		// BootLoader2
		private byte					[]m_BootCode3;		// BootLoader3
		/// <summary>
		/// Applied only when FullUpgrade opens a closed port; a port that is already open keeps its
		/// rate, and the message phase switches to 115200.
		/// </summary>
		public int						BaudRate;
		/// <summary>
		/// Non-empty program rows divided by four, set by SendHexFile and reused by
		/// VerifyProgramming as the value that fills the progress bar.
		/// </summary>
		private int						max_count;
		private MainForm				MainForm;
		/// <summary>
		/// Index 0 to 3 of the boot code Init got acknowledged. SendHexFile uses the same index to
		/// pick Buffer to Buffer3, so Init has to run first in a session.
		/// </summary>
		private int						TipoTastiera;
		#endregion

		#region structure
		/// <summary>
		/// One Device table entry: ReadID requires both Id and ProcessId to match, then returns
		/// Family.
		/// </summary>
		public struct sDevice
		{
			public string	Name;			// Nome del device
			public int		Id;				// ID svelato dall'ICD2
			public int		ProcessId;		// ID del processo di produzione
			public eFamily	Family;			// Famiglia di dispositivi
			public sDevice(string name, int id, int process_id, eFamily family)
			{
				Name	= name;
				Id		= id;
				ProcessId = process_id;
				Family	= family;
			}
		};
		#endregion

		#region memoryrow class
		/// <summary>
		/// One row of target memory. It collects words from the hex file in m_Data, packs them into
		/// m_Buffer in the row's wire format, then writes the row or reads it back over the owning
		/// Programmer's port.
		/// </summary>
		private class MemoryRow
		{
			public enum eType {Program, EEProm, Configuration};

			public MemoryRow(Programmer programmer, eType e_type, int start_addr, int row_number, eFamily e_family)
			{
				this.programmer = programmer;
				m_RowNumber	= row_number;
				m_eFamily	= e_family;
				m_eType		= e_type;
				m_bEmpty	= true;
				int			Len;

				// Calcolo lunghezza della riga in funzione della famiglia di dispositivi
				if (m_eType == eType.Program) 
				{
					// Program rows take their size from the family: PM30F_ROW_SIZE for
					// eFamily.dsPIC30F, PM33F_ROW_SIZE for every other value including NONE.
					// EEPROM and configuration rows use EE30F_ROW_SIZE.
					if (m_eFamily == eFamily.dsPIC30F)
						m_RowSize = PM30F_ROW_SIZE; 
					else 
						m_RowSize = PM33F_ROW_SIZE;
				}
				else
					m_RowSize = EE30F_ROW_SIZE;

				// Calcolo indirizzo di partenza di questa riga
				if (m_eType == eType.Program)
				{
					// Each instruction spans two address units. Program row 3 of an
					// eFamily.dsPIC30F device therefore starts at 0 + 3*32*2 = 192, and its wire
					// buffer holds 32*3 = 96 bytes.
					m_Address = start_addr + (row_number * m_RowSize * 2);
					Len = m_RowSize*3;
				} else if (m_eType == eType.EEProm)
				{
					// EEPROM rows step by two units per word as well, 32 units per row, so row 1
					// starts at 0x7FF000 + 32; each word goes on the wire as two bytes.
					m_Address = start_addr + (row_number * m_RowSize * 2);
					Len = m_RowSize*2;
				} else	// Configuration
				{
					// A configuration row is a single word of two address units: row 2 starts at
					// 0xF80000 + 4. Its buffer has three bytes, of which SendData sends the first
					// two.
					m_Address = start_addr + (row_number * 2);
					Len = 3;
				}

				m_Buffer = new byte[Len];
				// m_Data starts as 0xFF so any word the hex file omits keeps that value. It stores
				// two bytes per address unit, so a 512-instruction row (1024 units) fills all 2048
				// bytes.
				m_Data = new byte[2*1024];
				for (int i=0; i<m_Data.Length; i++)
					m_Data[i] = 0xFF;
			}

			/// <summary>
			/// Takes one address in device units and four hex characters starting at start. An
			/// address outside this row returns false so SendHexFile can try the next row;
			/// otherwise the two bytes go to m_Data[(Address - m_Address)*2] and the row becomes
			/// non-empty. Example: a program row at 128 given Address 130 and "ABCD" stores 0xAB at
			/// m_Data[4] and 0xCD at m_Data[5].
			/// </summary>
			public	bool InsertData(int Address, string data, int start)
			{
				// Verifico che l'indirizzo non sia inferiore a m_Address
				if (Address < m_Address)
					return false;
			
				// Verifico che l'indirizzo non sia superiore a (m_Address + m_RowSize*2)
				if(m_eType == eType.Program)
					if (Address >= (m_Address + m_RowSize*2))
						return false;

				// Verifico che l'indirizzo non sia superiore a (m_Address + m_RowSize*2)
				if(m_eType == eType.EEProm)
					if (Address >= (m_Address + m_RowSize*2))
						return false;

				// Verifico che l'indirizzo non sia superiore a (m_Address + 2)
				if (m_eType == eType.Configuration)
					if (Address >= (m_Address + 2))
						return false;

				// Indico che la riga non è vuota
				m_bEmpty = false;

				// A non-hex or too short string throws here, and SendHexFile's catch turns that
				// into a failed upgrade.
				m_Data[(Address - m_Address)*2]		= Byte.Parse(data.Substring(start, 2),	NumberStyles.HexNumber);
				m_Data[(Address - m_Address)*2+1]	= Byte.Parse(data.Substring(start+2, 2),NumberStyles.HexNumber);

				return true;
			}

			/// <summary>
			/// Repacks m_Data into the wire buffer; empty rows keep a zero buffer. A program
			/// instruction occupies four bytes in m_Data (two units) but three on the wire, so the
			/// first three of every four are kept.
			/// </summary>
			public	void FormatData()
			{
				if (m_bEmpty) 
					return;

				if (m_eType == eType.Program)
				{
					for (int i=0; i<m_RowSize; i++)
					{
						m_Buffer[i*3]	= m_Data[i*4];
						m_Buffer[1+i*3] = m_Data[1+i*4];
						m_Buffer[2+i*3] = m_Data[2+i*4];
					}
					return;
				}

				// A configuration row copies the first three bytes of m_Data, the word at its own
				// address and one byte from the unit after it; SendData transmits only the first
				// two.
				if (m_eType == eType.Configuration)
				{
					m_Buffer[0] = m_Data[0];
					m_Buffer[1] = m_Data[1];
					m_Buffer[2] = m_Data[2];
					return;
				}

				// EEProm: each word spans four m_Data bytes, meaning two address units, and only
				// the first two are kept.
				for (int i=0; i<m_RowSize; i++)
				{
					m_Buffer[i*2]	= m_Data[i*4];
					m_Buffer[1+i*2] = m_Data[1+i*4];
				}
			}
			
			/// <summary>
			/// Reads this program row back and compares it with m_Buffer. Empty and non-program
			/// rows return None without touching the port, and VerifyProgramming does not count
			/// None as progress. The comparison expects each instruction's three bytes in the
			/// reverse order of m_Buffer: received byte i*3 is matched against m_Buffer[i*3+2].
			/// </summary>
			public	StatoConnessione VerifyData()
			{
				byte []Command;

				// Verifico che la riga non sia vuota
				if (m_bEmpty)
					return	StatoConnessione.None;

				if (m_eType != eType.Program)
					return	StatoConnessione.None;

				// Invio il comando di lettura alla scheda
				Command = new byte[4];
				// Read request: opcode, then the row address as three little-endian bytes. Row
				// address 192 (0x0000C0) goes out as 02 C0 00 00.
				Command[0] = COMMAND_READ_PM;
				Command[1] = (byte)(m_Address & 0xff);
				Command[2] = (byte)((m_Address >> 8) & 0xff);
				Command[3] = (byte)((m_Address >> 16) & 0xff);
				programmer.WriteCommBlock(Command, 4);


				// Il dato ricevuto lo inserisco in "Command"
				Command = programmer.ReadCommBlock(m_RowSize*3);
				// A null block means nothing complete arrived within five seconds; iStato stays at
				// Timeout for FullUpgrade to report.
				if (Command == null)
					return	StatoConnessione.Timeout;


				// Verifico che i dati ottenuti siano quelli che avevo mandato in programmazione
				for (int i=0; i<m_RowSize; i++)
				{
					if (Command[i*3+0]	!= m_Buffer[i*3+2]) 
						return StatoConnessione.Error;

					if (Command[i*3+1]	!= m_Buffer[i*3+1])
						return StatoConnessione.Error;

					if (Command[i*3+2]	!= m_Buffer[i*3+0])
						return StatoConnessione.Error;

				}
				// One console dot per verified row; the caller counts the StandBy results for the
				// progress bar.
				Console.Write(".");
				return StatoConnessione.StandBy;
			}

	
			/// <summary>
			/// Writes this row and waits for a one-byte reply. The result is StandBy on ACK, Error
			/// on any other byte, Timeout when nothing arrives within five seconds, and None when
			/// nothing was sent. Empty program and EEPROM rows are skipped, but every configuration
			/// row is sent, so each of the eight words has its slot in the sequence.
			/// </summary>
			public	StatoConnessione SendData()
			{
				byte []Command;

				// Verifico che la riga non sia vuota
				if (m_bEmpty && m_eType != eType.Configuration)
					return StatoConnessione.None;


				// Invio il comando di scrittura alla scheda
				Command = new byte[4];

				// Program memory
				if (m_eType == eType.Program)
				{
					// Program and EEPROM writes share one layout: opcode and 24-bit little-endian
					// address in one write, then the packed buffer in a second write, three bytes
					// per instruction or two per EEPROM word.
					Command[0] = COMMAND_WRITE_PM;
					Command[1] = (byte)(m_Address & 0xff);
					Command[2] = (byte)((m_Address >> 8) & 0xff);
					Command[3] = (byte)((m_Address >> 16) & 0xff);
					programmer.WriteCommBlock(Command, 4);

					// invio i dati
					programmer.WriteCommBlock(m_Buffer, m_RowSize*3);
				}

				// EEProm
				else if (m_eType == eType.EEProm)
				{
					Command[0] = COMMAND_WRITE_EE;
					Command[1] = (byte)(m_Address & 0xff);
					Command[2] = (byte)((m_Address >> 8) & 0xff);
					Command[3] = (byte)((m_Address >> 16) & 0xff);
					programmer.WriteCommBlock(Command, 4);

					// invio i dati
					programmer.WriteCommBlock(m_Buffer, m_RowSize*2);
				}

				// Configuration words
				else if (m_eType == eType.Configuration && m_RowNumber == 0)
				{
					// invio i dati (per la prima riga comando speciale = comando + 2 bytes)
					Command[0] = COMMAND_WRITE_CM;
					// Row 0 opens the configuration transfer with COMMAND_WRITE_CM. The flag byte
					// is 1 when the hex file had nothing for this word, and then the two data
					// bytes are the zeros of the unpacked buffer.
					Command[1] = (byte)(m_bEmpty?0x01:0x00);
					Command[2] = m_Buffer[0];
					Command[3] = m_Buffer[1];
					programmer.WriteCommBlock(Command, 4);
				}
				else if(m_eType == eType.Configuration && m_RowNumber > 0)
				{
					// invio i dati (per righe superiori alla prima invio 2 bytes)
					Command[0] = (byte)(m_bEmpty?0x01:0x00);
					// Later rows send only the flag and two bytes, without an opcode, so they make
					// sense only right after row 0 and the rows before them, in the index order
					// WriteConfiguration uses.
					Command[1] = m_Buffer[0];
					Command[2] = m_Buffer[1];
					programmer.WriteCommBlock(Command, 3);
				}

				// leggo le risposta
				Command = programmer.ReadCommBlock(1);

				// A null block means the reply timed out; iStato stays at Timeout, which
				// FullUpgrade reports as TimeoutError.
				if (Command == null)
					return	StatoConnessione.Timeout;
                
				if (Command[0] == COMMAND_ACK)  
				{
					// Only program rows print a progress dot; EEPROM and configuration
					// acknowledgements are silent.
					if (m_eType == eType.Program)
						Console.Write(".");
					return StatoConnessione.StandBy;
				}

				return StatoConnessione.Error;
			}

			public bool IsEmpty
			{
				get{return m_bEmpty;}
			}

			private eFamily					m_eFamily;		// Famiglia dispositivi
			private int						m_Address;		// Indirizzo di partenza
			/// <summary>
			/// Cleared by the first InsertData that lands in this row. Empty rows are skipped by
			/// FormatData and VerifyData, and by SendData except for configuration rows.
			/// </summary>
			private bool					m_bEmpty;
			private eType					m_eType;		// Tipo di rea di memoria (codice, eeprom)
			private int						m_RowNumber;	// Riga di memoria
			private int						m_RowSize;
			private byte[]					m_Buffer;
			private byte[]					m_Data;
			private Programmer				programmer;
		};
		#endregion

		/// <summary>
		/// StandBy means the last wait got its reply, and WaitRxData that a wait is in progress.
		/// Timeout comes only from TimerProc, Error from a bad reply or a failed WriteComm, and
		/// None from a row operation that sent nothing.
		/// </summary>
		public enum StatoConnessione
		{
			StandBy, Timeout, WaitRxData, Error, None
		};

		/// <summary>
		/// Within this class only eFamily.dsPIC30F changes behaviour, by selecting the smaller
		/// program row; NONE is the value ReadID returns when it finds no match.
		/// </summary>
		public enum eFamily
		{
			NONE, dsPIC30F, dsPIC33F, PIC24H, PIC24F
		};

		/// <summary>
		/// A due time of -1 creates the timer disarmed, so it fires only after a wait arms it. All
		/// four boot codes start with the same bytes, so until callers change them, Init's
		/// fallbacks resend the same sequence.
		/// </summary>
		public Programmer(MainForm mainform)
		{
			MainForm = mainform;
			time			= new System.Threading.Timer(new TimerCallback(TimerProc));
			time.Change(-1, 1000);
			sbRisposta = new StringBuilder();
			BootCode	= new byte[] {1, 8, 0, 0};
			BootCode1	= new byte[] {1, 8, 0, 0};
			BootCode2	= new byte[] {1, 8, 0, 0};
			BootCode3	= new byte[] {1, 8, 0, 0};
		}
		
		#region Upgrade
		/// <summary>
		/// Blocking sequence: open the port, Init, ReadID, SendHexFile, VerifyProgramming,
		/// WriteConfiguration, CommandReset, then the optional message phase. The order matters.
		/// Init sets TipoTastiera for SendHexFile, ReadID supplies the family that sizes the rows,
		/// and verification and configuration use the Memory rows SendHexFile builds. Status text
		/// goes through MainForm.Invoke and outcomes through OnProgramming.
		/// </summary>
		public void FullUpgrade()
		{
			DelegateStringParameter spSetText		= new DelegateStringParameter(MainForm.SetText);
			DelegateStringParameter spAddText		= new DelegateStringParameter(MainForm.AddText);

			eFamily eFamilyDevice;

			// Opening is attempted only when the port is closed. A failure raises PortError here,
			// and the check below then ends the method.
			if (!MainForm.SerialPort.IsOpen)
			{
				try
				{
					MainForm.SerialPort.BaudRate = BaudRate;
					MainForm.Invoke(spSetText, new object[] {"Apertura porta... "});
					MainForm.SerialPort.Open();
					MainForm.Invoke(spAddText, new object[] {"fatto!"});
				}
				catch
				{
					MainForm.Invoke(spSetText, new object[] {"Errore apertura porta. Porta non presente o già in uso."});
                    if (d != null)
                        d(this, new ProgEventArgs(TYPE_RESULT.PortError, "Errore apertura porta."));
				}
			}

			if (!MainForm.SerialPort.IsOpen)
				return;

            // Stale input would otherwise be taken as the reply to the first INIT byte.
            MainForm.SerialPort.DiscardInBuffer();
			try
			{
				if (!Init())
				{   
                    // After Close the loop spins until IsOpen turns false before the result is
                    // raised; every stage below fails with the same close-then-report pattern.
                    MainForm.SerialPort.Close();
                    while (MainForm.SerialPort.IsOpen) ;
                    if (d != null)
                    {
                        // iStato still holds what the failing stage's last wait left, which
                        // separates a timeout from a protocol error.
                        if ((iStato==StatoConnessione.Timeout))
                        {
                            d(this, new ProgEventArgs(TYPE_RESULT.TimeoutError));
                        }
                        else
                            d(this, new ProgEventArgs(TYPE_RESULT.Error));
                    }
                    return;
                }


				eFamilyDevice = ReadID();
				if (eFamilyDevice == eFamily.NONE)
				{
					MainForm.SerialPort.Close();
                    while (MainForm.SerialPort.IsOpen) ;
                    if (d != null)
                    {
                        if ((iStato == StatoConnessione.Timeout))
                        {
                            d(this, new ProgEventArgs(TYPE_RESULT.TimeoutError));
                        }
                        else
                            d(this, new ProgEventArgs(TYPE_RESULT.Error));
                    }
                    return;
				}
				// Clears anything left after the 8-byte ID reply before the hex transfer starts.
				MainForm.SerialPort.DiscardInBuffer();

				if (!SendHexFile(eFamilyDevice))
				{
					MainForm.SerialPort.Close();
                    while (MainForm.SerialPort.IsOpen) ;
                    if (d != null)
                    {
                        if ((iStato == StatoConnessione.Timeout))
                        {
                            d(this, new ProgEventArgs(TYPE_RESULT.TimeoutError));
                        }
                        else
                            d(this, new ProgEventArgs(TYPE_RESULT.Error));
                    }
				    return;
				}

				if (!VerifyProgramming())
				{
					MainForm.SerialPort.Close();
                    while (MainForm.SerialPort.IsOpen) ;
                    if (d != null)
                    {
                        if ((iStato == StatoConnessione.Timeout))
                        {
                            d(this, new ProgEventArgs(TYPE_RESULT.TimeoutError));
                        }
                        else
                            d(this, new ProgEventArgs(TYPE_RESULT.Error));
                    }
				    return;
				}

				if (!WriteConfiguration())
				{
					MainForm.SerialPort.Close();
                    while (MainForm.SerialPort.IsOpen) ;
                    if (d != null)
                    {
                        if ((iStato == StatoConnessione.Timeout))
                        {
                            d(this, new ProgEventArgs(TYPE_RESULT.TimeoutError));
                        }
                        else
                            d(this, new ProgEventArgs(TYPE_RESULT.Error));
                    }
				    return;
				}

                // Sends COMMAND_RESET and waits for its ACK; the steps that follow run whatever it
                // returns.
                CommandReset();

                // The message phase runs only when BufferDisplay has bytes; otherwise the port is
                // closed and Ok is raised straight away.
                if (BufferDisplay.Length > 0)
                {

                    MainForm.Invoke(spSetText, new object[] { "Attendere..." });

                    // The framed message protocol runs at 115200 baud; the port is reopened at
                    // that rate, with pauses of four seconds before the open and one second after
                    // it.
                    MainForm.SerialPort.Close();
                    MainForm.SerialPort.BaudRate = 115200;
                    Thread.Sleep(4000);
                    MainForm.SerialPort.Open();
                    Thread.Sleep(1000);

                    // Erase, program, then lock the messages, each failure reported with the same
                    // close-and-raise pattern as the flash stages.
                    if (!EraseMessage())
                    {
                        MainForm.SerialPort.Close();
                        while (MainForm.SerialPort.IsOpen) ;
                        if (d != null)
                        {
                            if ((iStato == StatoConnessione.Timeout))
                            {
                                d(this, new ProgEventArgs(TYPE_RESULT.TimeoutError));
                            }
                            else
                                d(this, new ProgEventArgs(TYPE_RESULT.Error));
                        }
                        return;
                    }

                    if (!ProgrammingMessage())
                    {
                        MainForm.SerialPort.Close();
                        while (MainForm.SerialPort.IsOpen) ;
                        if (d != null)
                        {
                            if ((iStato == StatoConnessione.Timeout))
                            {
                                d(this, new ProgEventArgs(TYPE_RESULT.TimeoutError));
                            }
                            else
                                d(this, new ProgEventArgs(TYPE_RESULT.Error));
                        }
                        return;
                    }
                    if (!SetLockMessage())
                    {
                        MainForm.SerialPort.Close();
                        while (MainForm.SerialPort.IsOpen) ;
                        if (d != null)
                        {
                            if ((iStato == StatoConnessione.Timeout))
                            {
                                d(this, new ProgEventArgs(TYPE_RESULT.TimeoutError));
                            }
                            else
                                d(this, new ProgEventArgs(TYPE_RESULT.Error));
                        }
                        return;
                    }
                    MainForm.SerialPort.Close();
                    while (MainForm.SerialPort.IsOpen) ;
                    if (d != null)
                        d(this, new ProgEventArgs(TYPE_RESULT.Ok));
                }
                else
                {
                    MainForm.SerialPort.Close();
                    while (MainForm.SerialPort.IsOpen) ;
                    if (d != null)
                        d(this, new ProgEventArgs(TYPE_RESULT.Ok));
                }
			}
            catch (ThreadAbortException)
            {
                // The running thread was aborted. The port is closed and Interrupt is raised, and
                // the runtime rethrows the abort once this block ends.
                if (MainForm.SerialPort.IsOpen)
                            MainForm.SerialPort.Close();
                if (d != null)
                    d(this, new ProgEventArgs(TYPE_RESULT.Interrupt,"Operazione interrotta!"));

            }
			catch
			{
                // Any other exception, for example from the port or from MainForm.Invoke, closes
                // the port and ends with Error.
                if (MainForm.SerialPort.IsOpen)
                            MainForm.SerialPort.Close();
				MainForm.Invoke(spSetText, new object[] {"Si è verificato un errore durante la programmazione."});
                if (d != null)
                    d(this, new ProgEventArgs(TYPE_RESULT.Error, "Errore durante la programmazione"));
			}
		}

		/// <summary>
		/// Opens the port when needed, logging only to the console. An open failure is printed, not
		/// thrown, and iStato goes back to StandBy whenever an open was attempted. Input is
		/// discarded whenever the port ends up open.
		/// </summary>
		private void OpenPort()
		{
			Console.WriteLine();
			if (MainForm.SerialPort.IsOpen)
			{
				Console.WriteLine("Porta aperta");
			}
			else
			{
				Console.Write("Apertura porta...   ");
				try
				{
					MainForm.SerialPort.Open();
					Console.WriteLine("fatto!");
				}
				catch (Exception ec)
				{
					Console.WriteLine("errore!");
					Console.WriteLine("{0}", ec.Message);
				}
				iStato = StatoConnessione.StandBy;
			}
			if (MainForm.SerialPort.IsOpen)
				MainForm.SerialPort.DiscardInBuffer();

		}

		/// <summary>
		/// Closes the port with console logging; a failure to close is printed, not thrown.
		/// </summary>
		private void ClosePort()
		{
			Console.WriteLine();
			if (!MainForm.SerialPort.IsOpen)
			{
				Console.WriteLine("Porta chiusa.");
				return;
			}

			Console.Write("Chiusura porta...   ");
			try
			{
				MainForm.SerialPort.Close();
				Console.Write("fatto!");
			}
			catch (Exception ec)
			{
				Console.WriteLine("errore!");
				Console.WriteLine("{0}", ec.Message);
			}		
		}

		/// <summary>
		/// Handshake. COMMAND_INIT is sent about every 10 ms until an ACK byte comes back, then the
		/// boot code at index TipoTastiera is sent and a one-byte reply awaited for up to five
		/// seconds. An ACK returns true with TipoTastiera at the accepted index; any other byte
		/// moves to the next boot code and restarts the 60-second window; no reply returns false.
		/// </summary>
		private bool Init()
		{
			DelegateStringParameter spSetText		= new DelegateStringParameter(MainForm.SetText);
			DelegateStringParameter spAddText		= new DelegateStringParameter(MainForm.AddText);
			DelegateVoidParameter	spDisableCancel	= new DelegateVoidParameter(MainForm.DisableCancel);

            byte []Command;

			if (!MainForm.SerialPort.IsOpen)
				return false;

			try
			{
				Console.WriteLine();
				Console.WriteLine("Accendere la scheda da aggiornare.");
				Console.WriteLine();
				Console.Write("Attesa inizializzazione...   ");
				TipoTastiera = 0;

				MainForm.Invoke(spSetText, new object[] {"Accendere la scheda da aggiornare... "});

                iStato = StatoConnessione.WaitRxData;
                time.Change(60000, -1);

                // Both loops end once TimerProc sets Timeout, so falling out of them means no
                // acknowledged handshake within 60 seconds of the last restart.
                while (iStato == StatoConnessione.WaitRxData)
                {
                    do
                    {
                        Command = new byte[1];
                        Command[0] = COMMAND_INIT;
                        WriteCommBlock(Command, 1);

                        Thread.Sleep(10);

                        // Non-ACK bytes are consumed and ignored, and INIT is sent again on the
                        // next pass.
                        if (MainForm.SerialPort.BytesToRead >= 1)
                        {
                            byte resbyte = (byte)MainForm.SerialPort.ReadByte();

                            if (resbyte == COMMAND_ACK)
                            {
                                MainForm.Invoke(spDisableCancel);
                                MainForm.Invoke(spSetText, new object[] { "Attesa inizializzazione... " });
                                // Drops any further ACKs caused by the INIT burst, so the read
                                // below sees only the reply to the boot code.
                                MainForm.SerialPort.DiscardInBuffer();

                                Thread.Sleep(10);

                                switch(TipoTastiera)
                                {
                                    case 0:
                                        {
                                            WriteCommBlock(BootCode, 4); 
                                            break;
                                        }
                                    case 1:
                                        {
                                            WriteCommBlock(BootCode1, 4); 
                                            break;
                                        }
                                    case 2:
                                        {
                                            WriteCommBlock(BootCode2, 4);
                                            break;
                                        }
                                    default:
                                        {
                                            WriteCommBlock(BootCode3, 4);
                                            break;
                                        }
                                }

                                // ReadCommBlock arms its own five-second timeout and disarms the
                                // timer afterwards, which is why the rejection branch re-arms the
                                // 60-second window.
                                Command = ReadCommBlock(1);

                                if (Command != null)
                                {
                                    if (Command[0] == COMMAND_ACK)
                                    {
                                        iStato = StatoConnessione.StandBy;
                                        Console.WriteLine("fatto!");
                                        MainForm.Invoke(spAddText, new object[] { "fatto!" });
                                        return true;
                                    }
                                    else
                                    {
                                        // Rejection of the boot code at index 3 throws, and the
                                        // catch returns false. Example: codes 0 and 1 rejected and
                                        // 2 accepted leave TipoTastiera = 2, so SendHexFile later
                                        // reads Buffer2.
                                        if (TipoTastiera < 3)
                                            TipoTastiera++;
                                        else
                                            throw new System.Exception();
                                        iStato = StatoConnessione.WaitRxData;
                                        time.Change(60000, -1);
                                    }
                                }
                                else
                                {
                                    Console.WriteLine("errore di timeout!");
                                    MainForm.Invoke(spAddText, new object[] { "errore di timeout!" });
                                    return false;
                                }
                            }
                        }

                    } while (TipoTastiera < 4 && iStato == StatoConnessione.WaitRxData);
                }                   

                    // Reached only after the timer set Timeout, which FullUpgrade then reports as
                    // TimeoutError.
                    Console.WriteLine("errore di timeout!");
                    MainForm.Invoke(spAddText, new object[] { "errore di timeout!" });
                    return false;
			}
			catch(Exception ec)
			{
				MainForm.Invoke(spAddText, new object[] {"errore durante l'inizializzazione"});
				Console.WriteLine("errore durante l'inizializzazione.");
				Console.WriteLine(ec.Message);
				return false;
			}
		}

		/// <summary>
		/// Sends COMMAND_READ_ID and expects eight bytes. The device ID is byte 0 (low) with byte 1
		/// (high), and the process ID is the upper four bits of byte 5. The first Device entry with
		/// both values equal gives the family; no match or a timeout gives NONE.
		/// </summary>
		private eFamily ReadID()
		{
			DelegateStringParameter spSetText		= new DelegateStringParameter(MainForm.SetText);
			DelegateStringParameter spAddText		= new DelegateStringParameter(MainForm.AddText);
			byte []Command;
			int devid, procid;
			bool trovato;
			int i;

			if (!MainForm.SerialPort.IsOpen)
				return eFamily.NONE;

			Console.WriteLine();
			Console.Write("Lettura Target Device ID...   ");

			MainForm.Invoke(spSetText, new object[] {"Lettura Target Device ID... "});

			// Pulisco il buffer per non rilevere falsi messaggi
			MainForm.SerialPort.DiscardInBuffer();
			Thread.Sleep(10);

			Command = new byte[1];			
			Command[0] = COMMAND_READ_ID;
			WriteCommBlock(Command, 1);			
			Command = ReadCommBlock(8);
			if (Command == null)
			{
				Console.WriteLine("errore di timeout!");
				return eFamily.NONE;
			}

			// Metto insieme in un unica var il device ID e il process ID
			devid	= (Command[1]<<8 & 0xff00)	| (Command[0] & 0x00ff);
			procid  = (Command[5]>>4 & 0x0f);

			trovato = false;			
			for (i=0; i<Device.Length; i++)
				if (Device[i].Id == devid && Device[i].ProcessId == procid)
				{
					trovato = true;
					break;
				}
				

			if (trovato)
			{
				Console.WriteLine("Trovato {0} (ID: 0x00{1})", Device[i].Name, String.Format("{0:x2}", devid).ToUpper());
				MainForm.Invoke(spAddText, new object[] {"fatto!"});
				return Device[i].Family;
			}
			else
			{
				MainForm.Invoke(spAddText, new object[] {"ID non riconosciuto!"});
				Console.WriteLine("ID non riconosciuto!");
				return eFamily.NONE;
			}	
		}

		/// <summary>
		/// Sends the CM_SIZE configuration rows in index order and stops on Error or Timeout. It
		/// then sends COMMAND_SAVE_CB and needs an ACK. It relies on the Memory rows SendHexFile
		/// built.
		/// </summary>
		private bool WriteConfiguration()
		{
			DelegateStringParameter spSetText		= new DelegateStringParameter(MainForm.SetText);
			DelegateStringParameter spAddText		= new DelegateStringParameter(MainForm.AddText);
			byte []Command;

			if (!MainForm.SerialPort.IsOpen)
				return false;

			Console.WriteLine();
			Console.Write("Programmazione bit di configurazione...   ");

			MainForm.Invoke(spSetText, new object[] {"Programmazione configurazione... "});

			//Programmo i configuration bits
			try
			{
				// The eight configuration rows, starting with row 0.
				for(int i=PM_SIZE + EE_SIZE; i<PM_SIZE + EE_SIZE + CM_SIZE; i++)
				{
					StatoConnessione statoconn = Memory[i].SendData();
					if ((statoconn == StatoConnessione.Error)||(statoconn == StatoConnessione.Timeout))
						throw new System.Exception("Errore nella programmazione bit di configurazione!");
				}

				Command = new byte[1];
				Command[0] = COMMAND_SAVE_CB;
				WriteCommBlock(Command, 1);
				Command = ReadCommBlock(1);
				if (Command == null)
				{
					Console.WriteLine("errore di timeout!");
					return false;
				}
				// A received byte leaves iStato at StandBy, so FullUpgrade reports a non-ACK reply
				// here as Error.
				if (Command[0] != COMMAND_ACK)
				{
					Console.WriteLine("errore di ricezione!");
					return false;
				}

				Console.WriteLine("fatto!");
				MainForm.Invoke(spAddText, new object[] {"fatto!"});
				return true;

			}
			catch(Exception ec)
			{
				MainForm.Invoke(spAddText, new object[] {"errore!"});
				Console.WriteLine("Si è verificato un errore.");
				Console.WriteLine(ec.Message);
				return false;
			}
		}

		/// <summary>
		/// Sends COMMAND_RESET and waits up to five seconds for the one-byte reply; returns true
		/// only on ACK.
		/// </summary>
		private bool CommandReset()
		{
			byte []Command;

			if (!MainForm.SerialPort.IsOpen)
				return false;

			Console.WriteLine();
			Console.Write("Reset Target...   ");

			try
			{
				Command = new byte[1];
				Command[0] = COMMAND_RESET;
				WriteCommBlock(Command, 1);
				Command = ReadCommBlock(1);
				if (Command == null)
				{
					Console.WriteLine("errore di timeout!");
					return false;
				}
				if (Command[0] != COMMAND_ACK)
				{
					Console.WriteLine("errore di ricezione!");
					return false;
				}
				Console.WriteLine("fatto!");
				return true;
			}
			catch(Exception e)
			{
				Console.WriteLine("Si è verificato un errore.");
				Console.WriteLine(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Reads back every non-empty program row in index order. The first mismatch or timeout
		/// throws, is caught and returns false. EEPROM and configuration rows return None from
		/// VerifyData and are not compared. The bar steps once per four verified rows and is then
		/// set to max_count.
		/// </summary>
		private bool VerifyProgramming()
		{
			DelegateIntParameter	spSetValue		= new DelegateIntParameter(MainForm.SetValue);
			DelegateVoidParameter	spIncValue		= new DelegateVoidParameter(MainForm.IncValue);
			DelegateStringParameter spSetText		= new DelegateStringParameter(MainForm.SetText);
			DelegateStringParameter spAddText		= new DelegateStringParameter(MainForm.AddText);

			if (!MainForm.SerialPort.IsOpen)
				return false;

			Console.WriteLine();
			Console.Write("Verifica programmazione ");

			MainForm.Invoke(spSetValue, new object[] { 0 });
			MainForm.Invoke(spSetText, new object[] { "Verifica nuovo firmware... " });

			try
			{
				int	count = 0;
				for (int i=0; i<PM_SIZE; i++)
				{
					StatoConnessione statoconn = Memory[i].VerifyData();
					if (statoconn == StatoConnessione.Timeout)
						throw new System.Exception("   Errore di timeout nella verifica dei dati!");
					if (statoconn == StatoConnessione.Error)
						throw new System.Exception("   Errore nella verifica dei dati!");
					if (statoconn == StatoConnessione.StandBy)
					{
						if (++count == 4)
						{
							count = 0;
							MainForm.Invoke(spIncValue);
						}
					}
				}

				Console.WriteLine("   fatto!");
				MainForm.Invoke(spSetValue, new object[] {max_count});
				MainForm.Invoke(spAddText, new object[] {"fatto!"});
				return true;
			}
			catch(Exception ec)
			{
				MainForm.Invoke(spAddText, new object[] {"errore!"});
				Console.WriteLine(ec.Message);
				return false;
			}

		}

		/// <summary>
		/// Copies Buffer line by line into Prova.hex in the current directory, flushing after every
		/// line. Line endings come from StreamWriter rather than the original bytes, and a null
		/// Buffer throws from the MemoryStream constructor.
		/// </summary>
		public void TestProgramFile()
		{
            StreamReader file = new System.IO.StreamReader(new System.IO.MemoryStream(Buffer));
            StreamWriter sw = new StreamWriter("Prova.hex");
			string data;

			while((data = file.ReadLine()) != null)
			{
				sw.WriteLine(data);
				sw.Flush();
			}

			sw.Close();
			file.Close();

		}

		/// <summary>
		/// Builds the Memory image from the hex buffer chosen by TipoTastiera and puts the device's
		/// current first two instructions into row 0. It packs every row, then writes the non-empty
		/// program and EEPROM rows in index order. A parse error, an address no row accepts, or a
		/// failed row write throws and ends in false.
		/// </summary>
		private bool SendHexFile(eFamily Family)
		{
			DelegateIntParameter	spSetMaxValue	= new DelegateIntParameter(MainForm.SetMaxValue);
			DelegateIntParameter	spSetValue		= new DelegateIntParameter(MainForm.SetValue);
			DelegateVoidParameter	spIncValue		= new DelegateVoidParameter(MainForm.IncValue);
			DelegateStringParameter spSetText		= new DelegateStringParameter(MainForm.SetText);
			DelegateStringParameter spAddText		= new DelegateStringParameter(MainForm.AddText);
			
			if (!MainForm.SerialPort.IsOpen)
				return false;

			try
			{
				int				Address			= 0;			// Indirizzo corrente

				Console.WriteLine();

				// Preparo lo spazio per la memoria del device
				for (int i=0; i<PM_SIZE; i++)
					Memory[i] = new MemoryRow(this, MemoryRow.eType.Program, 0x000000, i, Family);
				// EEPROM rows begin at 0x7FF000 and configuration rows at 0xF80000, both in device
				// address units, that is hex file byte addresses divided by two.
				for (int i=0; i<EE_SIZE; i++)
					Memory[i+PM_SIZE]=new MemoryRow(this, MemoryRow.eType.EEProm, 0x7FF000, i, Family);
				for (int i=0; i<CM_SIZE; i++)
					Memory[i+PM_SIZE+EE_SIZE] = new MemoryRow(this, MemoryRow.eType.Configuration, 0xF80000, i, Family);


				// Leggo e memorizzo il file hex
				Console.WriteLine("Lettura file hex...");


                StreamReader file;


                // The else branch serves index 3, the last one Init can accept.
                if (TipoTastiera == 0)
                     file = new System.IO.StreamReader(new System.IO.MemoryStream(Buffer));
                else if (TipoTastiera == 1)
                     file = new System.IO.StreamReader(new System.IO.MemoryStream(Buffer1));
                else if (TipoTastiera == 2)
                     file = new System.IO.StreamReader(new System.IO.MemoryStream(Buffer2));
                else
                     file = new System.IO.StreamReader(new System.IO.MemoryStream(Buffer3));
                
				string	data;
				// Every line has to be an Intel HEX record starting with ':'. A blank line or any
				// other start throws, including one after the end-of-file record.
				while((data = file.ReadLine()) != null)
				{
					if (data.StartsWith(":"))
					{
						// Record header: byte count, 16-bit offset written high byte first, then
						// record type; data characters start at index 9.
						int DataCount = Byte.Parse(data.Substring(1, 2), NumberStyles.HexNumber);
						int Offset = Byte.Parse(data.Substring(3,2), NumberStyles.HexNumber)*0x100;
						Offset += Byte.Parse(data.Substring(5,2), NumberStyles.HexNumber);
						int RecordType = Byte.Parse(data.Substring(7, 2), NumberStyles.HexNumber);

						switch (RecordType)				// Decodifico il "record type"
						{
							// Hex file addresses count bytes and rows count two-byte units, hence
							// the halving; each four hex characters fill one unit. Example: with
							// Address 0, a record at offset 0x0100 with 8 data bytes yields units
							// 0x80 to 0x83, all in program row 2 of an eFamily.dsPIC30F device,
							// which starts at 128.
							case 0x00:
							{
								// Calcolo l'indirizzo assoluto
								Offset = (Address + Offset)/2;
								
								//Inserisco tutti i Data byte nel Memory
								for (int i=0; i<DataCount*2; i+=4)
								{
									bool res = false;
									// Rows are searched from index 0, and the first whose range
									// holds the address takes the word; a word that no row accepts
									// aborts the whole parse.
									for (int j=0; j<PM_SIZE + EE_SIZE + CM_SIZE; j++)
									{
										res = Memory[j].InsertData(Offset, data, i+9);
										if (res)
											break;
									}
                                    
                                    if (!res)
                                    {
                                        Console.WriteLine("Errore file hex: indirizzo non valido.");
                                        throw new Exception("Errore file hex: indirizzo non valido.");
                                    }

									Offset += 1;
								}
								break;
							}
							// End-of-file record: nothing happens, and reading goes on until the
							// text runs out.
							case 0x01:
							{
								break;
							}
							case 0x04:
							{
								// Extended linear address: the two data bytes become the upper 16
								// bits of later byte addresses. Example: data 01F0 gives Address
								// 0x01F00000, so a later offset 0 maps to unit 0xF80000, the first
								// configuration row.
								Address = Byte.Parse(data.Substring(9, 2), NumberStyles.HexNumber)*0x100;
								Address += Byte.Parse(data.Substring(11, 2), NumberStyles.HexNumber);
								Address <<= 0x10;
								break;
							}
							// Record types other than 00, 01 and 04 throw, failing the upgrade.
							default:
							{
								throw new System.Exception("Tipo record nel file hex sconosciuto.");
							}
						}
					}
					else
						throw new System.Exception("Inizio riga nel file hex non valido");
				}
				

				file.Close();


				int RowSize=0;
				if (Family == eFamily.dsPIC30F)
					RowSize = PM30F_ROW_SIZE;
				else 
					RowSize = PM33F_ROW_SIZE;

				Thread.Sleep(10);
				byte []Command;

                // Reads the first program row back from the device at address 0 before anything is
                // written; only its first six bytes are used.
                Command = new byte[4];
                Command[0] = COMMAND_READ_PM;
                Command[1] = 0;
                Command[2] = 0;
                Command[3] = 0;
                WriteCommBlock(Command, 4);

                Command = ReadCommBlock(RowSize * 3);
                if (Command == null)
                    throw new System.Exception("Errore di timeout nella ricezione dei dati");

                // Reinserisco nella prima riga i dati letti dalla scheda
                string s1 = "{0:x2}{1:x2}{2:x2}00{3:x2}{4:x2}{5:x2}00";
                // The six bytes are put back into hex file order, each instruction's three bytes
                // reversed and followed by a 00 pad, giving 16 characters. The four InsertData
                // calls then overwrite units 0 to 3 of row 0. The first two instructions written
                // are thus the device's current ones, whatever the hex file held there, and row 0
                // is never empty.
                data = String.Format(s1, Command[2], Command[1], Command[0], Command[5], Command[4], Command[3]);
                Memory[0].InsertData(0, data, 0);
                Memory[0].InsertData(1, data, 4);
                Memory[0].InsertData(2, data, 8);
                Memory[0].InsertData(3, data, 12);

                // Packing comes after that splice, so row 0's wire buffer contains the read-back
                // instructions.
                for (int i=0; i<PM_SIZE + EE_SIZE + CM_SIZE; i++)
                    Memory[i].FormatData();

                max_count = 0;
                for (int i=0; i<PM_SIZE; i++)
                    if (!Memory[i].IsEmpty)
                        max_count++;
                // Progress advances once per four program rows sent, so the maximum is non-empty program
                // rows / 4. For example, 10 rows give a maximum of 2, and the final
                // SetValue(max_count) fills the bar.
                max_count /= 4;

                MainForm.Invoke(spSetMaxValue, new object[] {max_count});
				MainForm.Invoke(spSetValue, new object[] {0});

				Console.WriteLine();
				Console.Write("Programmazione dispositivo ");

				MainForm.Invoke(spSetText, new object[] { "Aggiornamento firmware... " });

                int count = 0;
				// Writes program rows, then EEPROM rows; configuration rows wait for
				// WriteConfiguration after verification. Only acknowledged program rows advance
				// the counter, one bar step per four rows.
				for (int i=0; i<PM_SIZE+EE_SIZE; i++)
				{
                   StatoConnessione statoconn = Memory[i].SendData();
                   if ((statoconn == StatoConnessione.Error)||(statoconn == StatoConnessione.Timeout))
                       throw new System.Exception("Errore nella programmazione dei dati");

                   if (statoconn == StatoConnessione.StandBy && i < PM_SIZE)
					{
						 if (++count == 4)
						 {
							 count = 0;
							 MainForm.Invoke(spIncValue);
						 }
					}
				}
				Console.WriteLine("   fatto!");
				// Sets the bar to its maximum, since leftover rows short of a multiple of four
				// never produced a step.
				MainForm.Invoke(spSetValue, new object[] {max_count});
				MainForm.Invoke(spAddText, new object[] {" fatto!"});
                return true;
			} 
			catch(Exception ex)
			{
				Console.WriteLine("Si è verificato un errore.");   
				Console.WriteLine(ex.Message);

                MainForm.Invoke(spAddText, new object[] {" errore!"});
				return false;
			}
		}


   		/// <summary>
   		/// First message-phase exchange: a fixed frame goes out through WriteComm, and the reply
   		/// text must contain ".\r\n". The first window is six seconds; each partial reply without
   		/// the terminator extends it to ten seconds from that arrival. Returns true only when the
   		/// terminator arrived.
   		/// </summary>
   		private bool EraseMessage()
		{
			DelegateStringParameter spSetText		= new DelegateStringParameter(MainForm.SetText);
			DelegateStringParameter spAddText		= new DelegateStringParameter(MainForm.AddText);
			DelegateIntParameter	spSetValue		= new DelegateIntParameter(MainForm.SetValue);

			if (!MainForm.SerialPort.IsOpen)
				return false;

			MainForm.Invoke(spSetValue, new object[] {0});
			MainForm.Invoke(spSetText, new object[] {"Inizio programmazione messaggi... "});

            // iStato is set before sending, so a WriteComm failure, which sets Error, ends the
            // wait at once.
            iStato = StatoConnessione.WaitRxData;
			// WriteComm overwrites the frame's final byte with its checksum before sending.
			WriteComm(new byte[]{1,0,0,1,3,7,0});
			time.Change(6000, -1);
				
			while (iStato == StatoConnessione.WaitRxData)
			{
				Thread.Sleep(1);
				if (MainForm.SerialPort.BytesToRead>0)
				{
					string res = MainForm.SerialPort.ReadExisting();
					sbRisposta.Append(res);
					if (sbRisposta.ToString().IndexOf(".\r\n") == -1)
					{
						time.Change(10000, -1);
						continue;
					}

					MainForm.Invoke(spAddText, new object[] {"fatto!"});
					lock (time) iStato=StatoConnessione.StandBy;
				}
			}

			// Disarms the timer whichever way the wait ended.
			time.Change(-1, 1000);
			return iStato==StatoConnessione.StandBy;
		}


		/// <summary>
		/// Closing exchange of the message phase: same pattern as EraseMessage with another fixed
		/// frame, but a flat three-second window that partial replies do not extend.
		/// </summary>
		private bool SetLockMessage()
		{
			DelegateStringParameter spSetText		= new DelegateStringParameter(MainForm.SetText);
			DelegateStringParameter spAddText		= new DelegateStringParameter(MainForm.AddText);

			if (!MainForm.SerialPort.IsOpen)
				return false;

			MainForm.Invoke(spSetText, new object[] {"Fine programmazione messaggi..."});

            iStato = StatoConnessione.WaitRxData;
			WriteComm(new byte[]{1,0,0,1,5,7,0});
			time.Change(3000, -1);
				
			while (iStato == StatoConnessione.WaitRxData)
			{
				Thread.Sleep(1);
				if (MainForm.SerialPort.BytesToRead>0)
				{
					string res = MainForm.SerialPort.ReadExisting();
					sbRisposta.Append(res);
					if (sbRisposta.ToString().IndexOf(".\r\n") != -1)
					{
						MainForm.Invoke(spAddText, new object[] {" fatto!"});
						lock (time) iStato=StatoConnessione.StandBy;
					}
				}
			}

			time.Change(-1, 1000);
			return iStato==StatoConnessione.StandBy;
		}

		/// <summary>
		/// Counts message records by walking from index 10. Each record's length is its bytes 3 to
		/// 5 read little-endian, and the next record starts length + 6 bytes later. An index past
		/// the end, or a null buffer, throws and yields 0; the count only feeds the status text.
		/// </summary>
		private	int NumeroTotaleMessaggi(byte[] buffer)
		{
		    int len;
			int count = 0;
			int i = 10;

            try
            {
                // The walk stops once the index reaches the last valid index. Example: a 36-byte
                // buffer with one record of length 20 goes from 10 to 36 and counts 1.
                while(i<buffer.GetUpperBound(0))
                {
                    len = (buffer[i + 5] * 65536) + (buffer[i + 4] * 256) + buffer[i + 3];

                    count = count + 1;

                    i = i + len + 6;
                }
            }
            catch(Exception)
            {                            
                return 0;
            }

            return count;
		}

		/// <summary>
		/// Uploads BufferDisplay in WriteComm frames. The 10-byte header goes first, at address 0.
		/// Each message record follows in chunks of up to EE_SIZE (128) bytes, addressed at the
		/// record's start plus the chunk offset. Every frame must get a ".\r\n" reply; a timeout, a
		/// write error or an exception stops the upload and returns false.
		/// </summary>
		private bool ProgrammingMessage()
		{
			DelegateIntParameter	spSetMaxValue	= new DelegateIntParameter(MainForm.SetMaxValue);
			DelegateIntParameter	spSetValue		= new DelegateIntParameter(MainForm.SetValue);
			DelegateVoidParameter	spIncValue		= new DelegateVoidParameter(MainForm.IncValue);
			DelegateStringParameter	spSetText 		= new DelegateStringParameter(MainForm.SetText);
			DelegateStringParameter	spAddText 		= new DelegateStringParameter(MainForm.AddText);

			int					inizio;
			byte []Command;
			string res;

			if (!MainForm.SerialPort.IsOpen)
				return false;

			MainForm.Invoke(spSetText, new object[] {"Programmazione messaggi in corso... "});

			inizio	= 10;

			// Conto il numero di messaggi da programmare
			int	n_msg;
			n_msg = NumeroTotaleMessaggi(BufferDisplay);
			Command = null;

			// Ciclo sui singoli messaggi
			try
			{
                // Frame layout used by every frame here: byte 0 data length, bytes 1 to 3 address
                // from high to low, byte 4 set to 1, data from byte 5, checksum last. The header
                // frame is 16 bytes long, length 10, address 0.
                Command = new byte[EE30F_ROW_SIZE];
                System.Array.Copy(BufferDisplay, 0, Command, 5, 10);
                
                Command[0] = 0x0A;
				Command[1] = 0;
				Command[2] = 0;
				Command[3] = 0;
				Command[4] = 1;
				Command[Command.GetUpperBound(0)]= 0;
				WriteComm(Command);

				time.Change(3000, -1);

				iStato = StatoConnessione.WaitRxData;
				while (iStato == StatoConnessione.WaitRxData)
				{
					Thread.Sleep(1);
					if (MainForm.SerialPort.BytesToRead>0)
					{
						res = MainForm.SerialPort.ReadExisting();
						sbRisposta.Append(res);
						if (sbRisposta.ToString().IndexOf(".\r\n") >= 0)
						{
							lock (time) iStato = StatoConnessione.StandBy;
						}
					}
				}
				// Without an acknowledged header no message record is sent.
				if (iStato != StatoConnessione.StandBy)
					return false;

				int	n_rows;
				int i = 0;
				// Ciclo sui messaggi
				while (inizio < BufferDisplay.GetUpperBound(0))
				{
					// Calcolo inizio e fine del messaggio corrente
					int START_MSG_ADDRESS = BufferDisplay[inizio+2]<<16;
					// Record header: start address at offsets 0 to 2 and length at offsets 3 to 5,
					// both 24-bit little-endian.
					START_MSG_ADDRESS |= BufferDisplay[inizio+1]<<8;
					START_MSG_ADDRESS |= BufferDisplay[inizio];
				
					int dim_msg = BufferDisplay[inizio+5]<<16;
					dim_msg |= BufferDisplay[inizio+4]<<8;
					dim_msg |= BufferDisplay[inizio+3];

					i++;

                    // tmp holds the three length bytes plus the payload, so the length is written
                    // at START_MSG_ADDRESS ahead of the message. Example: length bytes 2C 01 00
                    // give dim_msg 300 and a 303-byte tmp, sent as chunks of 128, 128 and 47.
                    byte[] tmp = new byte[dim_msg + 3];
                    System.Array.Copy(BufferDisplay, inizio + 3, tmp, 0, tmp.Length);

                    MainForm.Invoke(spSetText, new object[] { string.Format("Programmazione messaggio {0} di {1}...", i.ToString(), n_msg.ToString()) });

                    int RowSize = EE_SIZE;
                    int j = 1;
                    int curr_rows = 0;
                    int cont = 0;

                    // Bar maximum for one message: with 303 bytes, (303/128)/2 + 1 = 2. The bar
                    // steps on every second chunk (j = 2, 4 and so on) and is set to n_rows when
                    // the message is done.
                    n_rows = (tmp.Length/RowSize)/2  +1;
                    // Ciclo di programmazione delle singole righe

					MainForm.Invoke(spSetMaxValue, new object[] {n_rows});
					MainForm.Invoke(spSetValue, new object[] {curr_rows});

                    while( cont < tmp.Length)
                    {
                        iStato = StatoConnessione.WaitRxData;
                        RowSize = (tmp.Length - cont) >= EE_SIZE ? EE_SIZE : (tmp.Length - cont);

						Command = new byte[RowSize+6];						

						System.Array.Copy(tmp, cont, Command, 5, RowSize);

						Command[0] = (byte)(RowSize);
						// Chunk address is START_MSG_ADDRESS + cont, split into three bytes from
						// high to low. Example: start 0x1000 with cont 128 gives 00 10 80.
						Command[1] = (byte)((cont+START_MSG_ADDRESS)/0x10000);
						int ad = (cont+START_MSG_ADDRESS)%0x10000;
						Command[2] = (byte)(ad/0x100);
						Command[3] = (byte)(ad%0x100);
						Command[4] = 1;
						Command[Command.GetUpperBound(0)]= 0;

						WriteComm(Command);

						// Three seconds for the first reply bytes; each partial reply without the
						// terminator extends the window to ten seconds.
						time.Change(3000, -1);

						while (iStato == StatoConnessione.WaitRxData)
						{
							Thread.Sleep(1);
							if (MainForm.SerialPort.BytesToRead>0)
							{							
                                 res = MainForm.SerialPort.ReadExisting();
                                 sbRisposta.Append(res);
                                 if (sbRisposta.ToString().IndexOf(".\r\n") == -1)
                                 {
                                        time.Change(10000, -1);
                                 }
                                 else
                                     lock (time) iStato=StatoConnessione.StandBy;

							}
						}

					    if (iStato != StatoConnessione.StandBy)
						    break;
                        

						if ((j/2)!=curr_rows) 
						{
							curr_rows = (j/2);
							MainForm.Invoke(spIncValue);
						}
                        
					    j++;
						cont+=RowSize;
					}

					if (iStato != StatoConnessione.StandBy)
						break;

					// The next record begins after this one's six header bytes and its payload;
					// the outer loop stops once inizio reaches the last index of BufferDisplay.
					inizio = inizio + dim_msg + 6;

					MainForm.Invoke(spSetValue, new object[] {n_rows});
				} 
            } 
            catch(Exception)
			{
				// An out-of-range record or a failed Invoke lands here and ends the phase as
				// Error.
				iStato = StatoConnessione.Error;
			}

			time.Change(-1, 1000);
			if (iStato==StatoConnessione.StandBy)
			{
				MainForm.Invoke(spAddText, new object[] {"fatto!"});
				return true;
			}

			return false;
		}
		#endregion
	
		#region lowcomm
		/// <summary>
		/// Sends b as a text frame: ':' followed by two upper-case hex digits per byte. The last
		/// byte of the caller's array is overwritten with the two's-complement checksum of the
		/// others, so the frame's bytes sum to 0 mod 256. Example: {1,0,0,1,3,7,0} sums to 12, the
		/// last byte becomes 244, and ":010000010307F4" is sent. A write failure sets iStato to
		/// Error and returns null.
		/// </summary>
		private string WriteComm(byte []b)
		{
			if (sbRisposta.Length > 0)
				sbRisposta.Remove(0, sbRisposta.Length);			// pulisco il buffer per la ricezione dei dati

			try
			{
				StringBuilder ss = new StringBuilder(":");
				int esp = 0;
				for (int i=0; i<b.Length-1; i++)
				{
					esp += b[i];
					esp %= 256;
				}
				// A zero sum gives 256, which the byte cast turns into 0.
				b[b.Length - 1] =  (byte)(256 - esp);

				for (int i=0; i<b.Length; i++)
				{
					ss.Append(String.Format("{0:x2}", b[i]).ToUpper());
				}

				MainForm.SerialPort.Write(ss.ToString());
				return ss.ToString();
			}
			catch
			{
				iStato = StatoConnessione.Error;
				return null;
			}
		}

		/// <summary>
		/// Sends one raw byte; a failure is logged and iStato is set to StandBy.
		/// </summary>
		private void WriteCommand(byte b)
		{
			byte []Command;

			try
			{
				Command = new byte[1];
				Command[0] = b;
				MainForm.SerialPort.Write(Command, 0, 1);				
			}
			catch (Exception ex)
			{
				Console.WriteLine("Si è verificato un errore nell'invio dati.");
				Console.WriteLine("{0}", ex.Message);
				iStato = StatoConnessione.StandBy;
			}
		}

		/// <summary>
		/// Sends the first len bytes of buffer raw. A failed write is only logged and iStato set to
		/// StandBy, so the caller learns of it only through the reply read that follows.
		/// </summary>
		private void WriteCommBlock(byte []buffer, int len)
		{
			try
			{
				MainForm.SerialPort.Write(buffer, 0, len);
			}
			catch (Exception ex)
			{
				Console.WriteLine("Si è verificato un errore nell'invio dati.");
				Console.WriteLine("{0}", ex.Message);
				iStato = StatoConnessione.StandBy;
			}
		}

		/// <summary>
		/// Five-second default used by every fixed-length reply of the flash phase.
		/// </summary>
		private byte[] ReadCommBlock(int len)
		{
			return ReadCommBlock(len, 5000);
		}

		/// <summary>
		/// Waits until at least len bytes are buffered, then reads exactly len; any extra bytes
		/// stay for the next read. Returns null when TimerProc sets Timeout first, leaving iStato
		/// at Timeout, and disarms the timer before returning.
		/// </summary>
		private byte[] ReadCommBlock(int len, int timeout)
		{
            
            iStato = StatoConnessione.WaitRxData;
			time.Change(timeout, -1);
			byte	[]Command;
			Command = new byte[len];

			while (iStato == StatoConnessione.WaitRxData)
			{
				Thread.Sleep(1);
				if (MainForm.SerialPort.BytesToRead>=len)
				{
					for (int i=0; i<len; i++)
						Command[i] = (byte)MainForm.SerialPort.ReadByte();
					// The lock keeps a timer firing at the same moment from turning a completed
					// read into Timeout.
					lock (time) iStato = StatoConnessione.StandBy;
				}
			}

			time.Change(-1, 1000);
			if (iStato==StatoConnessione.StandBy)
				return Command;

			return null;
		}
        #endregion

        #region TimerProc
        /// <summary>
        /// Runs on a thread-pool thread. Every wait loop polls iStato, so setting Timeout here is
        /// what ends them. Under the same lock as the replies, it turns only a wait still under way
        /// into Timeout.
        /// </summary>
        private void TimerProc(Object state)
		{
			// Disarming here leaves the timer idle until the next wait arms it again.
			lock (time)
			{
				time.Change(-1, 1000);
				if (iStato == StatoConnessione.WaitRxData)
					iStato = StatoConnessione.Timeout;
			}
		}
        #endregion

        #region Device
        /// <summary>
        /// Lookup table for ReadID, scanned in order, where the first entry matching both Id and
        /// ProcessId wins. Some Ids appear twice, for example 0x0C1 with process IDs 1 and 3, and
        /// only ProcessId tells those apart; a name can also appear under two Ids.
        /// </summary>
        public static sDevice[]	Device = 
		{
			// DsPIC30F
			new sDevice("dsPIC30F2010",	0x040, 1, eFamily.dsPIC30F),	// id=64
			new sDevice("dsPIC30F2011",	0x0C0, 1, eFamily.dsPIC30F),	// id=192
			new sDevice("dsPIC30F2011",	0x240, 1, eFamily.dsPIC30F),	// id=576
			new sDevice("dsPIC30F2012",	0x0C2, 1, eFamily.dsPIC30F),	// id=194
			new sDevice("dsPIC30F2012",	0x241, 1, eFamily.dsPIC30F),	// id=577
			new sDevice("dsPIC30F3010",	0x1C0, 1, eFamily.dsPIC30F),	// id=448
			new sDevice("dsPIC30F3011",	0x1C1, 1, eFamily.dsPIC30F),	// id=449
			new sDevice("dsPIC30F3012",	0x0C1, 1, eFamily.dsPIC30F),	// id=193
			new sDevice("dsPIC30F3013",	0x0C3, 1, eFamily.dsPIC30F),	// id=195
			new sDevice("dsPIC30F3014",	0x160, 1, eFamily.dsPIC30F),	// id=352
			new sDevice("dsPIC30F4011",	0x101, 1, eFamily.dsPIC30F),	// id=257
			new sDevice("dsPIC30F4012",	0x100, 1, eFamily.dsPIC30F),	// id=256
			new sDevice("dsPIC30F4013",	0x141, 1, eFamily.dsPIC30F),	// id=321
			new sDevice("dsPIC30F5011",	0x080, 1, eFamily.dsPIC30F),	// id=128
			new sDevice("dsPIC30F5013",	0x081, 1, eFamily.dsPIC30F),	// id=129
			new sDevice("dsPIC30F5015",	0x200, 1, eFamily.dsPIC30F),	// id=512
			new sDevice("dsPIC30F5016",	0x201, 1, eFamily.dsPIC30F),	// id=513
			new sDevice("dsPIC30F6010",	0x188, 1, eFamily.dsPIC30F),	// id=392
			new sDevice("dsPIC30F6010A",0x281, 1, eFamily.dsPIC30F),	// id=641
			new sDevice("dsPIC30F6011",	0x192, 1, eFamily.dsPIC30F),	// id=402
			new sDevice("dsPIC30F6011A",0x2C0, 1, eFamily.dsPIC30F),	// id=704
			new sDevice("dsPIC30F6012",	0x193, 1, eFamily.dsPIC30F),	// id=403
			new sDevice("dsPIC30F6012A",0x2C2, 1, eFamily.dsPIC30F),	// id=706
			new sDevice("dsPIC30F6013",	0x197, 1, eFamily.dsPIC30F),	// id=407
			new sDevice("dsPIC30F6013A",0x2C1, 1, eFamily.dsPIC30F),	// id=705
			new sDevice("dsPIC30F6014",	0x198, 1, eFamily.dsPIC30F),	// id=408
			new sDevice("dsPIC30F6014A",0x2C3, 1, eFamily.dsPIC30F),	// id=707
			new sDevice("dsPIC30F6015",	0x280, 1, eFamily.dsPIC30F),	// id=640
			// DsPIC33F
			new sDevice("dsPIC33FJ64GP206",	0x0C1, 3, eFamily.dsPIC33F),	// id=193	idproc=3
			new sDevice("dsPIC33FJ64GP306",	0x0CD, 3, eFamily.dsPIC33F),	// id=205	idproc=3
			new sDevice("dsPIC33FJ64GP310",	0x0CF, 3, eFamily.dsPIC33F),	// id=207	idproc=3
			new sDevice("dsPIC33FJ64GP706",	0x0D5, 3, eFamily.dsPIC33F),	// id=213	idproc=3
			new sDevice("dsPIC33FJ64GP708",	0x0D6, 3, eFamily.dsPIC33F),	// id=214	idproc=3
			new sDevice("dsPIC33FJ64GP710",	0x0D7, 3, eFamily.dsPIC33F),	// id=215	idproc=3
			new sDevice("dsPIC33FJ128GP206",0x0D9, 3, eFamily.dsPIC33F),	// id=217	idproc=3
			new sDevice("dsPIC33FJ128GP306",0x0E5, 3, eFamily.dsPIC33F),	// id=229	idproc=3
			new sDevice("dsPIC33FJ128GP310",0x0E7, 3, eFamily.dsPIC33F),	// id=231	idproc=3
			new sDevice("dsPIC33FJ128GP706",0x0ED, 3, eFamily.dsPIC33F),	// id=237	idproc=3
			new sDevice("dsPIC33FJ128GP708",0x0EE, 3, eFamily.dsPIC33F),	// id=238	idproc=3
			new sDevice("dsPIC33FJ128GP710",0x0EF, 3, eFamily.dsPIC33F),	// id=239	idproc=3
			new sDevice("dsPIC33FJ256GP506",0x0F5, 3, eFamily.dsPIC33F),	// id=245	idproc=3
			new sDevice("dsPIC33FJ256GP510",0x0F7, 3, eFamily.dsPIC33F),	// id=247	idproc=3
			new sDevice("dsPIC33FJ256GP710",0x0FF, 3, eFamily.dsPIC33F),	// id=255	idproc=3
			new sDevice("dsPIC33FJ64MC506",	0x089, 3, eFamily.dsPIC33F),	// id=137	idproc=3
			new sDevice("dsPIC33FJ64MC508",	0x08A, 3, eFamily.dsPIC33F),	// id=138	idproc=3
			new sDevice("dsPIC33FJ64MC510",	0x08B, 3, eFamily.dsPIC33F),	// id=139	idproc=3
			new sDevice("dsPIC33FJ64MC706",	0x091, 3, eFamily.dsPIC33F),	// id=145	idproc=3
			new sDevice("dsPIC33FJ64MC710",	0x097, 3, eFamily.dsPIC33F),	// id=151	idproc=3
			new sDevice("dsPIC33FJ128MC506",0x0A1, 3, eFamily.dsPIC33F),	// id=161	idproc=3
			new sDevice("dsPIC33FJ128MC510",0x0A3, 3, eFamily.dsPIC33F),	// id=163	idproc=3
			new sDevice("dsPIC33FJ128MC706",0x0A9, 3, eFamily.dsPIC33F),	// id=169	idproc=3
			new sDevice("dsPIC33FJ128MC708",0x0AE, 3, eFamily.dsPIC33F),	// id=174	idproc=3
			new sDevice("dsPIC33FJ128MC710",0x0AF, 3, eFamily.dsPIC33F),	// id=175	idproc=3
			new sDevice("dsPIC33FJ256MC510",0x0B7, 3, eFamily.dsPIC33F),	// id=183	idproc=3
			new sDevice("dsPIC33FJ256MC710",0x0BF, 3, eFamily.dsPIC33F),	// id=191	idproc=3
			// Pic24H
			new sDevice("PIC24HJ64GP206",	0x041, 3, eFamily.PIC24H),		// id=65	idproc=3
			new sDevice("PIC24HJ64GP210",	0x047, 3, eFamily.PIC24H),		// id=71	idproc=3
			new sDevice("PIC24HJ64GP506",	0x049, 3, eFamily.PIC24H),		// id=73	idproc=3
			new sDevice("PIC24HJ64GP510",	0x04B, 3, eFamily.PIC24H),		// id=75	idproc=3
			new sDevice("PIC24HJ128GP206",	0x05D, 3, eFamily.PIC24H),		// id=93	idproc=3
			new sDevice("PIC24HJ128GP210",	0x05F, 3, eFamily.PIC24H),		// id=95	idproc=3
			new sDevice("PIC24HJ128GP306",	0x065, 3, eFamily.PIC24H),		// id=101	idproc=3
			new sDevice("PIC24HJ128GP310",	0x067, 3, eFamily.PIC24H),		// id=103	idproc=3
			new sDevice("PIC24HJ128GP506",	0x061, 3, eFamily.PIC24H),		// id=97	idproc=3
			new sDevice("PIC24HJ128GP510",	0x063, 3, eFamily.PIC24H),		// id=99	idproc=3
			new sDevice("PIC24HJ256GP206",	0x071, 3, eFamily.PIC24H),		// id=113	idproc=3
			new sDevice("PIC24HJ256GP210",	0x073, 3, eFamily.PIC24H),		// id=115	idproc=3
			new sDevice("PIC24HJ256GP610",	0x07B, 3, eFamily.PIC24H),		// id=123	idproc=3
			// Pic24F
			new sDevice("PIC24FJ64GA006",	0x405, 3, eFamily.PIC24F),		// id=1029	idproc=3
			new sDevice("PIC24FJ64GA008",	0x408, 3, eFamily.PIC24F),		// id=1032	idproc=3
			new sDevice("PIC24FJ64GA010",	0x40B, 3, eFamily.PIC24F),		// id=1035	idproc=3
			new sDevice("PIC24FJ96GA006",	0x406, 3, eFamily.PIC24F),		// id=1030	idproc=3
			new sDevice("PIC24FJ96GA008",	0x409, 3, eFamily.PIC24F),		// id=1033	idproc=3
			new sDevice("PIC24FJ96GA010",	0x40C, 3, eFamily.PIC24F),		// id=1036	idproc=3
			new sDevice("PIC24FJ128GA006",	0x407, 3, eFamily.PIC24F),		// id=1031	idproc=3
			new sDevice("PIC24FJ128GA008",	0x40A, 3, eFamily.PIC24F),		// id=1034	idproc=3
			new sDevice("PIC24FJ128GA010",	0x40D, 3, eFamily.PIC24F),		// id=1037	idproc=3
		};
        #endregion
    }
}
