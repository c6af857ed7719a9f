/*
 * Checks the main form and the program's executables against save files with known contents. Save
 * writes the file as a run of "BLOCK"-tagged blocks and Expected gives each block's bytes. Shown
 * and Bytes read back what the form displays for each drop-down entry. The game-reading test
 * starts gta_sa.exe from the output directory and compares what the form reads from it with what
 * it reads from the save file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using sama;
using Xunit;

public class Tests {
	static readonly string output = AppDomain.CurrentDomain.BaseDirectory;

	static Process Start(string program, string arguments) {
		return Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
	}

	/// <summary>
	/// Writes a save file of known bytes: the first tags blocks, block 6 (pickups) with pickups
	/// bytes, and a script header that starts with opcode.
	/// </summary>
	static string Save(int tags = 28, int pickups = 19840, byte opcode = 2) {
		// The parameters go into the name, so each variant gets its own file that still matches
		// the open dialog's filter; the defaults give GTASAsf28198402.b.
		string fileName = Path.Combine(output, "GTASAsf" + tags + pickups + opcode + ".b");
		using(FileStream file = File.Create(fileName)) {
			for(int i = 0; i<tags; i++) {
				byte[] block = Expected(i, pickups, opcode);
				file.Write(Encoding.ASCII.GetBytes("BLOCK"), 0, 5);
				file.Write(block, 0, block.Length);
			}
		}
		return fileName;
	}

	static byte[] Expected(int block, int pickups = 19840, byte opcode = 2) {
		// Blocks past index 16 get size 0, so they are bare tags. Block i's bytes run i*3+block,
		// so block 16 starts 10 13 16.
		int size = new[] { 0, 68, 0, 0, 0, 0, pickups, 0, 0, 7000, 0, 0, 16000, 0, 0, 400, 1220 }.ElementAtOrDefault(block);
		byte[] bytes = Enumerable.Range(0, size).Select(i => (byte)(i*3+block)).ToArray();
		if(block==1) {
			// Only the opcode byte varies; the test with opcode 3 expects the header to be
			// reported as not valid.
			new byte[] { 64, 0, 0, 0, opcode, 0, 1, 64, 0, 0, 0, 0x73 }.CopyTo(bytes, 0);
		}
		return bytes;
	}

	/// <summary>
	/// The form's status line, then what it shows for each block.
	/// </summary>
	static string[] Shown(SAMAMainForm form) {
		ComboBox blockList = form.Controls.OfType<ComboBox>().Single();
		// Selecting each entry in turn makes the form's handler load that block's text into the
		// view.
		return new[] { form.Controls.OfType<Label>().Single().Text }.Concat(Enumerable.Range(0, 7).Select(i => {
			blockList.SelectedIndex = i;
			return form.Controls.OfType<TextBox>().Single().Text;
		})).ToArray();
	}

	static byte[] Bytes(string hex) {
		// Each line splits into the offset, an empty token from the double space, and the bytes,
		// so "00000000  10 13" gives 0x10, 0x13.
		return hex.Split(new[] { "\r\n" }, StringSplitOptions.None).SelectMany(line => line.Split(' ').Skip(2)).Select(b => Convert.ToByte(b, 16)).ToArray();
	}

	[Fact]
	public void OpenSaveShowsEachBlock() {
		SAMAMainForm form = new SAMAMainForm();
		form.OpenSave(Save());
		string[] shown = Shown(form);
		Assert.StartsWith("Opened ", shown[0]);
		// The script header and variables both come from save block 1, starting 4 bytes in.
		Assert.Equal(Expected(1).Skip(4).Take(8), Bytes(shown[1]));
		Assert.Equal(Expected(1).Skip(4), Bytes(shown[2]));
		Assert.StartsWith("00000000  10 13 16 19 1C 1F 22 25 28 2B 2E 31 34 37 3A 3D\r\n00000010  40", shown[3]);
		// Stats, player info, car generators, pickups and radar blips come from save blocks 16,
		// 15, 12, 6 and 9.
		Assert.Equal(new[] { 16, 15, 12, 6, 9 }.Select(i => Expected(i)), shown.Skip(3).Select(Bytes));
	}

	[Fact]
	public void OpenSaveShowsItsErrors() {
		SAMAMainForm form = new SAMAMainForm();
		form.OpenSave(Path.Combine(output, "missing.b"));
		Assert.EndsWith("step -1, error 2", Shown(form)[0]);
		form.OpenSave(Save(opcode: 3));
		Assert.EndsWith("but its script header is not valid", Shown(form)[0]);
		// Blocks 12 and later are not found, and the pickups run past the end of the file.
		form.OpenSave(Save(tags: 11, pickups: 100));
		// Stats, player info, car generators and pickups all fail, while radar blips in block 9 is
		// still read.
		Assert.Equal(new[] { "Error 2", "Error 2", "Error 2", "Error 2" }, Shown(form).Skip(3).Take(4));
		Assert.Equal(Expected(9), Bytes(Shown(form)[7]));
	}

	[Fact]
	public void ReadGameShowsTheSaveBlocks() {
		string fileName = Save();
		SAMAMainForm form = new SAMAMainForm();
		form.OpenSave(fileName);
		string[] save = Shown(form);
		Process game = Start(Path.Combine(output, "gta_sa.exe"), fileName);
		try {
			// Waits until the process prints "ready" so the read does not start too early.
			Assert.Equal("ready", game.StandardOutput.ReadLine());
			form.ReadGame();
			string[] read = Shown(form);
			Assert.Equal("Read the game", read[0]);
			Assert.Equal(save.Skip(1), read.Skip(1));
		} finally {
			game.Kill();
			game.WaitForExit();
		}
	}

	[Fact]
	public void ReadGameSaysWhenTheGameIsNotRunning() {
		SAMAMainForm form = new SAMAMainForm();
		form.ReadGame();
		Assert.Equal("The game is not running", Shown(form)[0]);
	}

	[Fact]
	public void UnInstallAsksWindowsInstallerToRemoveTheProduct() {
		Process uninstall = Start("mono", Path.Combine(output, "UnInstall.exe"));
		Assert.Contains("msiexec /x {94E2AD4F-3BA6-4142-A740-C31DEDCF5054} /qr", uninstall.StandardOutput.ReadToEnd());
	}

	[Fact]
	public void StartOpensTheMainWindow() {
		// Main runs on its own STA thread, and the loop polls every 50 ms until a form opens or
		// the thread ends.
		Thread thread = new Thread(Module.Main);
		thread.SetApartmentState(ApartmentState.STA);
		thread.Start();
		while(Application.OpenForms.Count==0&&thread.IsAlive) {
			Thread.Sleep(50);
		}
		Form form = Application.OpenForms[0];
		Assert.Equal("SAMA", form.Text);
		Assert.Equal(new[] { "Open save file...", "Read game" }, form.Controls.OfType<Button>().Select(button => button.Text));
		Assert.True(form.Controls.OfType<TextBox>().Single().ReadOnly);
		// The form belongs to the other thread, so it is closed through Invoke before joining.
		form.Invoke(new Action(form.Close));
		thread.Join();
	}
}
