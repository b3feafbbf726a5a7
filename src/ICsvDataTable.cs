/*
 * Base for tables that load CSV rows into a list of T; each subclass supplies its file name and
 * parsing.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ICsvDataTable<T>
{
	protected List<T> m_data;

	public ICsvDataTable()
	{
		m_data = new List<T>();
	}

	public int Count
	{
		get { return m_data.Count; }
	}

	public T GetData(int index)
	{
		// An out-of-range index throws from the list indexer.
		return m_data[index];
	}

	public abstract string GetFileName();

	public abstract void Load(string path);

	public void Clear()
	{
		m_data.Clear();
	}
}
