// The example host: plays the Welririx application manager through the stand-in platform,
// one typed command a line (see README.md).
using System;
using System.IO;
using System.Linq;
using Welririx.UI.Applets;

namespace PlanFeeHost
{
	/// <summary>
	/// Runs a line-based command script against one AppletHost built from the data file, reading
	/// from the optional script file or else standard input. Text after '#' is dropped, each
	/// remaining line is echoed, and its first word chooses the host method. A failing command
	/// prints an error and the loop goes on to the next line.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: PlanFeeHost.exe <data.xml> [script]");
				return 2;
			}
			AppletHost host = new AppletHost(args[0]) { Output = Console.WriteLine };
			TextReader input = args.Length > 1 ? File.OpenText(args[1]) : Console.In;
			string line;
			while ((line = input.ReadLine()) != null)
			{
				line = line.Split('#')[0].Trim();
				if (line.Length == 0) continue;
				Console.WriteLine("> " + line);
				// A limit of 3 keeps the rest of the line in the last word, so "set name Big Plan"
				// gives words[2] = "Big Plan".
				string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
				// For "select rows 1 4" this yields ["1", "4"], which become the int array [1, 4].
				string[] rest = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(2).ToArray();
				try
				{
					switch (words[0])
					{
						case "user": host.SignIn(words[1]); break;
						case "open": host.Open(words[1], int.Parse(words[2])); break;
						case "page": host.OpenPage(words[1]); break;
						case "set": host.Set(words[1], words.Length > 2 ? words[2] : ""); break;
						case "select": host.Select(words[1], rest.Select(int.Parse).ToArray()); break;
						case "edit": host.Edit(words[1], int.Parse(words[2])); break;
						case "delete": host.Delete(words[1], int.Parse(words[2])); break;
						case "click": host.Click(words[1]); break;
						case "answer": host.Answer(words[1]); break;
						case "pick": host.Pick(int.Parse(words[1])); break;
						case "show": host.Show(); break;
						case "data": host.Data(words[1]); break;
						default: Console.WriteLine("unknown command: " + words[0]); break;
					}
				}
				catch (Exception exc)
				{
					// A missing word or a non-numeric number also lands here rather than ending
					// the loop.
					Console.WriteLine("error: " + exc.Message);
				}
			}
			return 0;
		}
	}
}
