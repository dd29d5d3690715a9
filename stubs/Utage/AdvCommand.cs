// Stand-in for Utage (the visual-novel engine): the scenario commands that reach the game's receivers,
// AdvCommandSendMessage and AdvCommandSendMessageByName. A command is one scenario line: a row with the
// columns Command, Arg1..Arg6 and Text. Only what src/ calls.

namespace Utage
{
	public abstract class AdvCommand
	{
		public StringGridRow RowData { get; private set; }

		protected AdvCommand(StringGridRow row) { RowData = row; }

		public T ParseCell<T>(AdvColumnName name) { return AdvParser.ParseCell<T>(RowData, name); }

		public T ParseCellOptional<T>(AdvColumnName name, T defaultValue) { return AdvParser.ParseCellOptional(RowData, name, defaultValue); }

		// The Text column (the stand-in has one language).
		public string ParseCellLocalizedText() { return ParseCellOptional(AdvColumnName.Text, ""); }

		protected string Cell(AdvColumnName name) { return RowData.GetCell(name.QuickToString()) ?? ""; }

		// Stand-in only: builds one scenario line of the given command, as a scenario book row would hold it.
		public static StringGridRow MakeRow(string command, string text, params string[] args)
		{
			var grid = new StringGrid(command, "Command", "Arg1", "Arg2", "Arg3", "Arg4", "Arg5", "Arg6", "Text");
			var cells = new string[8];
			cells[0] = command;
			for (int i = 0; i < 6; ++i) cells[i + 1] = args != null && i < args.Length ? args[i] ?? "" : "";
			cells[7] = text ?? "";
			return grid.AddRow(cells);
		}
	}

	// SendMessage: the engine's SendMessageTarget gets "OnDoCommand" with this command, then "OnWait"
	// every frame until the receiver leaves IsWait false. Arg1 is the message name.
	public class AdvCommandSendMessage : AdvCommand
	{
		public AdvCommandSendMessage(StringGridRow row) : base(row) { }

		public string Name { get { return Cell(AdvColumnName.Arg1); } }
		public string Arg2 { get { return Cell(AdvColumnName.Arg2); } }
		public string Arg3 { get { return Cell(AdvColumnName.Arg3); } }
		public string Arg4 { get { return Cell(AdvColumnName.Arg4); } }
		public string Arg5 { get { return Cell(AdvColumnName.Arg5); } }
		public string Arg6 { get { return Cell(AdvColumnName.Arg6); } }
		public string Text { get { return Cell(AdvColumnName.Text); } }
		public bool IsWait { get; set; }
	}

	// SendMessageByName: the GameObject named in Arg1 gets the method named in Arg2 with this command;
	// the scenario waits while the receiver keeps IsWait true.
	public class AdvCommandSendMessageByName : AdvCommand
	{
		public AdvCommandSendMessageByName(StringGridRow row) : base(row) { }

		public string Name { get { return Cell(AdvColumnName.Arg1); } }
		public string FunctionName { get { return Cell(AdvColumnName.Arg2); } }
		public string Arg3 { get { return Cell(AdvColumnName.Arg3); } }
		public string Arg4 { get { return Cell(AdvColumnName.Arg4); } }
		public string Arg5 { get { return Cell(AdvColumnName.Arg5); } }
		public string Arg6 { get { return Cell(AdvColumnName.Arg6); } }
		public string Text { get { return Cell(AdvColumnName.Text); } }
		public bool IsWait { get; set; }
	}
}
