/*
 * Picks one of five WPF styles for an item according to how many entries its FileList property
 * holds. SelectStyle finds that property by reflection, reads its count, and maps counts of 0–1,
 * 2, 3, 4 and 5 or more to the five style properties; any style left unset is returned as null.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Windows.Controls;
using System.Windows;

namespace IxroVo.ThemeLibrary.TemplateSelector
{
	public class OpusSetDetailTemplateSelector : StyleSelector
	{
		private Style _itemOneStyle;
		public Style OS_OneItemStyle
		{
			get
			{
				return this._itemOneStyle;
			}
			set
			{
				this._itemOneStyle = value;
			}
		}
		private Style _itemTwoStyle;
		public Style OS_TwoItemStyle
		{
			get
			{
				return this._itemTwoStyle;
			}
			set
			{
				this._itemTwoStyle = value;
			}
		}
		private Style _itemThreeStyle;
		public Style OS_ThreeItemStyle
		{
			get
			{
				return this._itemThreeStyle;
			}
			set
			{
				this._itemThreeStyle = value;
			}
		}
		private Style _itemFourStyle;
		public Style OS_FourItemStyle
		{
			get
			{
				return this._itemFourStyle;
			}
			set
			{
				this._itemFourStyle = value;
			}
		}
		private Style _itemFiveStyle;
		public Style OS_FiveItemStyle
		{
			get
			{
				return this._itemFiveStyle;
			}
			set
			{
				this._itemFiveStyle = value;
			}
		}

		public override Style SelectStyle (object item, DependencyObject container)
		{
			Type t = item.GetType();
			Int32 iFileListCount = 0;
			// Scans the public properties for one named exactly "FileList"; if there is none, the
			// count stays 0 and the one-item style is chosen.
			foreach (PropertyInfo pt in t.GetProperties())
			{
				if (pt.Name == "FileList")
				{
					// The property's value is cast to IList, so it must implement that interface
					// to supply Count.
					iFileListCount = ((IList)(pt.GetValue(item, null))).Count;
					break;
				}
			}
			// For example, 3 files give OS_ThreeItemStyle, while 7 files still give
			// OS_FiveItemStyle.
			if (iFileListCount <= 1)
			{
				return OS_OneItemStyle;
			}else if(iFileListCount == 2){
				return OS_TwoItemStyle;
			}else if (iFileListCount == 3) {
				return OS_ThreeItemStyle;
			}else if (iFileListCount == 4) {
				return OS_FourItemStyle;
			}else if (iFileListCount >= 5) {
				return OS_FiveItemStyle;
			}
			return null;
		}
	}
}
