/*
 * Reads a fixed set of data blocks from a save file or from the running game through the native
 * Module calls, and keeps each block as hex text for the drop-down to show. OpenSave and ReadGame
 * follow the same steps. Each opens a source struct on its own stack frame, then fetches each
 * block, copies it into text with Keep and releases it, and closes the source at the end. The
 * blocks array is the state that Keep and the drop-down handler share. Errors come from an int at
 * byte offset 24 of the source struct.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace sama {
	/// <summary>
	/// The main window: copies the blocks of a save file or of the running game and shows the
	/// chosen one as hex.
	/// </summary>
	public unsafe class SAMAMainForm : Form {
		/// <summary>
		/// The order of the entries is the index order used by Keep and the blocks array, so the
		/// two must change together.
		/// </summary>
		readonly ComboBox blockList = new ComboBox { Location = new Point(272, 8), Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };
		readonly TextBox hexView = new TextBox { Location = new Point(8, 40), Size = new Size(624, 400), Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both, Font = new Font(FontFamily.GenericMonospace, 9f) };
		readonly Label statusLine = new Label { Dock = DockStyle.Bottom };
		/// <summary>
		/// Holds one hex text per drop-down entry, and stays null until the first open or read.
		/// </summary>
		readonly string[] blocks = new string[7];

		public SAMAMainForm() {
			Button openButton = new Button { Text = "Open save file...", Location = new Point(8, 8), Width = 128 };
			Button readButton = new Button { Text = "Read game", Location = new Point(144, 8), Width = 120 };
			Text = "SAMA";
			ClientSize = new Size(640, 472);
			blockList.Items.AddRange(new object[] { "Script header", "Script variables", "Stats", "Player info", "Car generators", "Pickups", "Radar blips" });
			// Set before the handler below is attached, so the handler does not run during
			// construction.
			blockList.SelectedIndex = 0;
			blockList.SelectedIndexChanged += delegate { hexView.Text = blocks[blockList.SelectedIndex]; };
			openButton.Click += delegate {
				using(OpenFileDialog dialog = new OpenFileDialog { Filter = "Save files (GTASAsf*.b)|GTASAsf*.b" }) {
					if(dialog.ShowDialog(this)==DialogResult.OK) {
						OpenSave(dialog.FileName);
					}
				}
			};
			readButton.Click += delegate { ReadGame(); };
			Controls.AddRange(new Control[] { openButton, readButton, blockList, hexView, statusLine });
		}

		/// <summary>
		/// A negative result stops here. Zero or a positive result goes on to read every block, and
		/// a positive result only changes the final status text.
		/// </summary>
		public void OpenSave(string fileName) {
			SavefileMemorySource source = new SavefileMemorySource();
			SavefileMemorySource* s = &source;
			// The script header lives inside the source struct at byte offset 28, so it needs no
			// separate allocation.
			ScriptHeader* header = (ScriptHeader*)((byte*)s + 28);
			int result;
			// The name is encoded in the system default code page with a trailing NUL, and the
			// bytes are pinned only for the Open call.
			fixed(byte* name = Encoding.Default.GetBytes(fileName + "\0")) {
				result = Module.Open(s, (sbyte*)name);
			}
			if(result<0) {
				statusLine.Text = "Could not open " + fileName + ": step " + result + ", error " + *(int*)((byte*)s + 24);
				return;
			}
			// The header is 8 bytes, which matches the ScriptHeader struct size.
			byte* block = Module.GetScriptHeader(header);
			Keep(0, block, 8, s);
			Module.ReleaseScriptHeader(header);
			// Each block is copied by Keep before its Release call, which gets the same pointer
			// back.
			Keep(1, block = (byte*)Module.GetScriptVariables(s), Module.GetScriptVariablesSize(s), s);
			Module.ReleaseScriptVariables(s, block);
			Keep(2, block = (byte*)Module.GetStats(s), 1220, s);
			Module.ReleaseStats(s, block);
			Keep(3, block = (byte*)Module.GetPlayerInfo(s), Module.GetPlayerInfoSize(s), s);
			Module.ReleasePlayerInfo(s, block);
			Keep(4, block = (byte*)Module.GetCarGenerators(s), Module.GetCarGeneratorsSize(s), s);
			Module.ReleaseCarGenerators(s, block);
			Keep(5, block = (byte*)Module.GetPickups(s), 19840, s);
			Module.ReleasePickups(s, block);
			Keep(6, block = (byte*)Module.GetRadarBlips(s), 7000, s);
			Module.ReleaseRadarBlips(s, block);
			// Close comes only after every block has been released.
			Module.Close(s);
			statusLine.Text = "Opened " + fileName + (result==0 ? "" : ", but its script header is not valid");
		}

		public void ReadGame() {
			LoadedGameMemorySource source = new LoadedGameMemorySource();
			LoadedGameMemorySource* g = &source;
			ScriptHeader* header = (ScriptHeader*)((byte*)g + 28);
			// Only -1 and -2 stop the read. Zero reads cleanly, and any other value reads the
			// blocks but reports the header as not valid.
			int result = Module.Open(g);
			if(result==-1) {
				statusLine.Text = "The game is not running";
				return;
			}
			if(result==-2) {
				statusLine.Text = "Could not open the game's process: error " + *(int*)((byte*)g + 24);
				return;
			}
			byte* block = Module.GetScriptHeader(header);
			Keep(0, block, 8, g);
			Module.ReleaseScriptHeader(header);
			Keep(1, block = (byte*)Module.GetScriptVariables(g), Module.GetScriptVariablesSize(g), g);
			Module.ReleaseScriptVariables(g, block);
			Keep(2, block = (byte*)Module.GetStats(g), 1220, g);
			Module.ReleaseStats(g, block);
			Keep(3, block = (byte*)Module.GetPlayerInfo(g), Module.GetPlayerInfoSize(g), g);
			Module.ReleasePlayerInfo(g, block);
			Keep(4, block = (byte*)Module.GetCarGenerators(g), Module.GetCarGeneratorsSize(g), g);
			Module.ReleaseCarGenerators(g, block);
			Keep(5, block = (byte*)Module.GetPickups(g), 19840, g);
			Module.ReleasePickups(g, block);
			Keep(6, block = (byte*)Module.GetRadarBlips(g), 7000, g);
			Module.ReleaseRadarBlips(g, block);
			Module.Close(g);
			statusLine.Text = "Read the game" + (result==0 ? "" : ", but its script header is not valid");
		}

		/// <summary>
		/// Keeps a block as hex, or the source's error when it could not be had, and shows it when it
		/// is the chosen one.
		/// </summary>
		void Keep(int index, byte* block, uint size, void* source) {
			StringBuilder text = new StringBuilder();
			// A null block keeps the source's error code instead, and the loop below then never
			// runs.
			if(block==null) {
				text.Append("Error " + *(int*)((byte*)source + 24));
			}
			// Each line holds 16 bytes and starts with the offset, for example i=16 gives
			// "\r\n00000010" followed by " XX" per byte. A size of 0 keeps an empty string.
			for(uint i = 0; block!=null&&i<size; i++) {
				if(i%16==0) {
					text.Append(i==0 ? "" : "\r\n").Append(i.ToString("X8")).Append(' ');
				}
				text.Append(' ').Append(block[i].ToString("X2"));
			}
			blocks[index] = text.ToString();
			// Only the selected block is pushed to the view here; the others appear through the
			// selection handler.
			if(index==blockList.SelectedIndex) {
				hexView.Text = blocks[index];
			}
		}
	}
}
