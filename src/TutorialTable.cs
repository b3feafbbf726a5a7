/*
 * Loads the Tutorial CSV into one TutorialData per row from column 0, and GetMessage returns the
 * text by row index.
 */
using UnityEngine;

public class TutorialTable : ICsvDataTable<TutorialData>
{
	public TutorialTable() : base()
	{
	}

	public override string GetFileName()
	{
		return "Tutorial";
	}

	public string GetMessage(int index)
	{
		return m_data[index].Text;
	}

	public override void Load(string path)
	{
		CSVReader csvReader = new CSVReader("//", false);

		csvReader.Load(path + GetFileName());

		// Clearing first makes repeated loads replace the rows rather than append to them.
		m_data.Clear();

		int dataRows = csvReader.RowCount;
		for (int row = 0; row < dataRows; row++)
		{
			TutorialData newData = new TutorialData();

			// 0列目が文章.
			string text = csvReader.GetString(row, 0);
			newData.Setup(text);

			m_data.Add(newData);
		}

		csvReader.Clear();
		csvReader = null;
	}
}
