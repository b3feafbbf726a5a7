/*
 * Loads the MainMenu CSV from a given folder, wrapping the first column of each row in a
 * MenuTextData and returning the text by row index.
 */
using UnityEngine;

public class MenuTextTable : ICsvDataTable<MenuTextData>
{
	public enum MessageType
	{
		Editor,
		Movie,
		Training,
		Normal,
		TimeTraial,
		Extra,
		FirstTimeMessage,
		PreLevel,
		AfterLevel,
		NormalDescription,
		TimeTraialDescription,
		ExtraDescription,
		CreditDirector,
		CreditProgrammer,
		CreditPhysical,
		CreditArt,
		CreditArtHelp,
		CreditSound,
		CreditVoiceTitle,
		CreditMale0,
		CreditAnyubis0,
		CreditFemale0,
		ModeButton,
		CreditButton,
		Random,
		Config,
		TimeConfig,
		TimeConfigDescription,
		Seconds,
		Ok,
		Generate,
		HowTo,
		Terms,
		Privacy,
		Max
	}

	public MenuTextTable() : base()
	{
	}

	public override string GetFileName()
	{
		return "MainMenu";
	}

	public string GetMessage(int index)
	{
		// The index must be below Count, or the list indexer throws.
		return m_data[index].Message;
	}

	/// <summary>
	/// Clears the old rows first, so a repeat load replaces the table; the path is joined to the
	/// file name by plain concatenation, so it must end with a separator.
	/// </summary>
	public override void Load(string path)
	{
		CSVReader csvReader = new CSVReader("//", false);

		csvReader.Load(path + GetFileName());

		m_data.Clear();

		int dataRows = csvReader.RowCount;
		for (int row = 0; row < dataRows; row++)
		{
			MenuTextData newData = new MenuTextData();

			// 0列目が文章.
			string text = csvReader.GetString(row, 0);
			newData.Setup(text);

			m_data.Add(newData);
		}

		csvReader.Clear();
		csvReader = null;
	}
}
