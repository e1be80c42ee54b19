/*
 * Enumerations choosing layout options: row or column limits, horizontal alignment and child
 * sizing.
 */
using UnityEngine;
using System;

namespace EasyLayout
{
	public enum GridConstraints
	{
		Flexible,
		FixedColumnCount,
		FixedRowCount
	}

	public enum CompactConstraints
	{
		Flexible,
		MaxColumnCount,
		MaxRowCount
	}
	

	[Flags]
	public enum HorizontalAligns
	{
		Left,
		Center,
		Right
	}
	

	[Flags]
	public enum ChildrenSize
	{
		DoNothing = 0,
		SetPreferred = 1,
		SetMaxFromPreferred = 2,
		/// <summary>
		/// Equals SetPreferred combined with SetMaxFromPreferred, so a bit test for either flag
		/// also matches it.
		/// </summary>
		FitContainer = 3,
		ShrinkOnOverflow = 4
	}
}
