/*
 * Loads two display settings from the registry each time the control becomes visible, shows them
 * in a checkbox and a position combo box, and keeps the loaded values as a baseline. Each edit is
 * compared with that baseline to set a per-setting changed flag. On submit only the flagged
 * settings are written and the baseline is moved to them, then MySetRegistMes is raised with the
 * names of the written values. Reset puts the controls back to the baseline and clears both flags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.Lib.Common;
namespace CALRIVEX.control.GUI.Setup
{
	public partial class UsrVisibilityEnhancementCtrl : UserControl
	{
		private const string RegKeyVisibilityEnhancement = "SOFTWARE\\Lorvolin\\ASM970\\VisibilityEnhancement";

		private ClsRegAccess lRegAccess;

		/// <summary>
		/// True only while the checkbox differs from ChgBeforeVETextDisp.
		/// </summary>
		private bool _blnChgVETextDispFlg;

		private bool _blnChgVEDispPosFlg;

		/// <summary>
		/// Values last read from or written to the registry; the changed flags are measured against
		/// these, and ResetClick restores them.
		/// </summary>
		private bool ChgBeforeVETextDisp;

		private int ChgBeforeVEDispPos;

		/// <summary>
		/// Collects the registry value names written by opeRegVETextDisp and opeRegVEDispPos, for
		/// MySetRegistMes.
		/// </summary>
		private RecvArg myList = new RecvArg();

		public bool blnChgVETextDispFlg
		{
			get
			{
				return _blnChgVETextDispFlg;
			}
			set
			{
				_blnChgVETextDispFlg = value;
			}
		}

		public bool blnChgVEDispPosFlg
		{
			get
			{
				return _blnChgVEDispPosFlg;
			}
			set
			{
				_blnChgVEDispPosFlg = value;
			}
		}

		/// <summary>
		/// Reads true if either setting changed; assigning sets both flags at once.
		/// </summary>
		public bool blnAllChgFlg
		{
			get
			{
				return _blnChgVETextDispFlg || _blnChgVEDispPosFlg;
			}
			set
			{
				_blnChgVETextDispFlg = value;
				_blnChgVEDispPosFlg = value;
			}
		}

		public event EventHandler<CALRIVEX.Lib.Common.RecvArg> MySetRegistMes;

		public UsrVisibilityEnhancementCtrl()
		{
			InitializeComponent();
			lRegAccess = new ClsRegAccess();
		}

		public void SubmitClick()
		{
			opeRegData();
		}

		public void opeRegData()
		{
			opeRegVETextDisp();
			opeRegVEDispPos();
			// Raised only when at least one name is collected and a handler is attached.
			if (myList.MyMesList.Count > 0 && MySetRegistMes != null)
			{
				MySetRegistMes(this, myList);
			}
		}

		public void ResetClick()
		{
			checkboxVETextDispOn.IsChecked = ChgBeforeVETextDisp;
			SetDispPosSelValue(ChgBeforeVEDispPos);
			// Cleared after the combo box is reset, because that reset can fire SelectionChanged
			// and recompute the flag.
			_blnChgVETextDispFlg = false;
			_blnChgVEDispPosFlg = false;
			VisibilityUpdate();
		}

		private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (!IsVisible)
			{
				return;
			}
			// A result of 1 means checked; any other value leaves the box unchecked.
			ChgBeforeVETextDisp = lRegAccess.getRegData(RegKeyVisibilityEnhancement, "TextDisp", 1, 0, 1) == 1;
			checkboxVETextDispOn.IsChecked = ChgBeforeVETextDisp;
			int dispPos = lRegAccess.getRegData(RegKeyVisibilityEnhancement, "DispPos", 0, 0, 2);
			ChgBeforeVEDispPos = dispPos;
			// Values outside 0 to 2 select nothing new, so the previous selection stays.
			SetDispPosSelValue(dispPos);
			VisibilityUpdate();
		}

		private void checkboxVETextDispOn_Click(object sender, RoutedEventArgs e)
		{
			bool isChecked = checkboxVETextDispOn.IsChecked == true;
			// Example: baseline false, a click to true sets the flag, and a click back to false
			// clears it.
			if (_blnChgVETextDispFlg)
			{
				if (ChgBeforeVETextDisp == isChecked)
				{
					_blnChgVETextDispFlg = false;
				}
			}
			else if (ChgBeforeVETextDisp != isChecked)
			{
				_blnChgVETextDispFlg = true;
			}
			VisibilityUpdate();
		}

		private void comboboxVEDispPos_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			int dispPos = GetDispPosSelValue();
			if (_blnChgVEDispPosFlg)
			{
				if (ChgBeforeVEDispPos == dispPos)
				{
					_blnChgVEDispPosFlg = false;
				}
			}
			else if (ChgBeforeVEDispPos != dispPos)
			{
				_blnChgVEDispPosFlg = true;
			}
		}

		private void opeRegVETextDisp()
		{
			if (!_blnChgVETextDispFlg)
			{
				return;
			}
			int regVal = checkboxVETextDispOn.IsChecked == true ? 1 : 0;
			lRegAccess.setRegData(RegKeyVisibilityEnhancement, "TextDisp", regVal);
			// The baseline moves to the saved value, so the next edit is compared with what is now
			// stored.
			ChgBeforeVETextDisp = checkboxVETextDispOn.IsChecked == true;
			_blnChgVETextDispFlg = false;
			myList.AddMessage("TextDisp");
		}

		private void opeRegVEDispPos()
		{
			if (!_blnChgVEDispPosFlg)
			{
				return;
			}
			int dispPos = GetDispPosSelValue();
			lRegAccess.setRegData(RegKeyVisibilityEnhancement, "DispPos", dispPos);
			ChgBeforeVEDispPos = dispPos;
			_blnChgVEDispPosFlg = false;
			myList.AddMessage("DispPos");
		}

		private int GetDispPosSelValue()
		{
			if (comboboxitemDispPosUL.IsSelected)
			{
				return 0;
			}
			if (comboboxitemDispPosUR.IsSelected)
			{
				return 1;
			}
			if (comboboxitemDispPosUM.IsSelected)
			{
				return 2;
			}
			// Falls back to 0 when no item is selected, the same as the first item.
			return 0;
		}

		private void SetDispPosSelValue(int val)
		{
			switch (val)
			{
				case 0:
					comboboxitemDispPosUL.IsSelected = true;
					break;
				case 1:
					comboboxitemDispPosUR.IsSelected = true;
					break;
				case 2:
					comboboxitemDispPosUM.IsSelected = true;
					break;
			}
		}

		private void VisibilityUpdate()
		{
			// A null IsChecked counts as unchecked and disables the combo box.
			comboboxVEDispPos.IsEnabled = checkboxVETextDispOn.IsChecked == true;
		}
	}
}
