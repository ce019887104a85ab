/*
 * Lays out a grid of labels starting from the transform's x and y, row by row. Each row's height
 * and each column's width come from the arrays, with padding pixels between cells. Gizmos outline
 * the same grid in the scene.
 */
using System;
using UnityEngine;

[AddComponentMenu("Melrera/Simple GUI/Table")]
public class SGUITable : SGUIBase
{
	[Serializable]
	public class RowData
	{
		[Serializable]
		public class CellData
		{
			public string data;
			/// <summary>
			/// An empty override leaves the table's default style in force for this cell.
			/// </summary>
			public string styleOverride = string.Empty;
		}
	
		public CellData[] data;
	}
	
	public int padding = 1;
	public int[] rowHeights;
	public int[] columnWidths;
	public RowData[] data;
	
	override public void DoGUI()
	{
		BeginDraw();
	
		int cursorY = (int)transform.position.y;
		
		string defaultStyle = (string.IsNullOrEmpty(style)) ? "label" : style;
		
		// The loop sizes come from rowHeights and columnWidths, so data must hold at least that
		// many rows, each with at least that many cells.
		for (int rowIndex = 0; rowIndex < rowHeights.Length; rowIndex++)
		{
			int cursorX = (int)transform.position.x;
			int height = rowHeights[rowIndex];
			
			for (int columnIndex = 0; columnIndex < columnWidths.Length; columnIndex++)
			{
				int width = columnWidths[columnIndex];
				RowData.CellData d = data[rowIndex].data[columnIndex];
				Rect cellBounds = new Rect(cursorX, cursorY, width, height);
				GUI.Label(cellBounds, d.data, (string.IsNullOrEmpty(d.styleOverride)) ? defaultStyle : d.styleOverride);
				
				// With x at 10, padding 1 and widths 50 and 30, the cells start at 10 and 61.
				cursorX += width + padding;
			}
			
			cursorY += height + padding;
		}
	
		EndDraw();
	}
	
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		
		if (rowHeights != null && columnWidths != null)
		{
			int cursorY = (int)transform.position.y;
		
			for (int rowIndex = 0; rowIndex < rowHeights.Length; rowIndex++)
			{
				int cursorX = (int)transform.position.x;
				int height = rowHeights[rowIndex];
				
				for (int columnIndex = 0; columnIndex < columnWidths.Length; columnIndex++)
				{
					int width = columnWidths[columnIndex];
					
					Vector3 world = ToWorldPosition(new Vector3(cursorX + (width * 0.5f), cursorY + (height * 0.5f), 0.0f));
					Gizmos.DrawCube(world + Vector3.forward, new Vector3(width, height, transform.localScale.z));
					
					cursorX += width + padding;
				}
				
				cursorY += height + padding;
			}
		}
	}
}
