#pragma warning disable 1591

namespace CALRIVEX.control.GUI.RPanel {
    
    
    /// <summary>
    /// AlarmListPanel
    /// </summary>
    public partial class AlarmListPanel : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        #pragma warning disable 1649

        internal CALRIVEX.control.GUI.RPanel.AlarmListPanel alarmListPanel;

        internal System.Windows.Controls.Border border1;

        internal System.Windows.Controls.Button btn_AlarmList;

        internal System.Windows.Controls.Grid grid_AlarmArea;
        
        internal System.Windows.Controls.Button btnArmed;

        internal System.Windows.Controls.Button btnSuspend;

        internal System.Windows.Controls.Button btnAllReset;

        internal System.Windows.Controls.Button button0;

        internal System.Windows.Controls.Button button1;

        internal System.Windows.Controls.Button button2;

        internal System.Windows.Controls.Button button3;

        internal System.Windows.Controls.Button button4;

        internal System.Windows.Controls.Button button5;

        internal System.Windows.Controls.Button button6;

        internal System.Windows.Controls.Button button7;

        internal System.Windows.Controls.Button button8;

        internal System.Windows.Controls.Button button9;

        internal System.Windows.Controls.ScrollViewer scrollViewer1;

        internal System.Windows.Controls.StackPanel AlarmList;
        
        #pragma warning restore 1649

        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/ASM970Ctrl_RPanel;component/subparts/alarmlistpanel.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\SubParts\AlarmListPanel.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            
            #line 11 "..\..\..\..\..\SubParts\AlarmListPanel.xaml"
            this.alarmListPanel = ((CALRIVEX.control.GUI.RPanel.AlarmListPanel)(target));
            
            #line default
            #line hidden
            return;
            case 2:
            this.border1 = ((System.Windows.Controls.Border)(target));
            return;
            case 3:
            this.btn_AlarmList = ((System.Windows.Controls.Button)(target));
            
            #line 91 "..\..\..\..\..\SubParts\AlarmListPanel.xaml"
            this.btn_AlarmList.Click += new System.Windows.RoutedEventHandler(this.btn_AlarmList_Click);
            
            #line default
            #line hidden
            return;
            case 4:
            this.grid_AlarmArea = ((System.Windows.Controls.Grid)(target));
            return;
            case 5:
            this.btnArmed = ((System.Windows.Controls.Button)(target));
            
            #line 105 "..\..\..\..\..\SubParts\AlarmListPanel.xaml"
            this.btnArmed.Click += new System.Windows.RoutedEventHandler(this.btnArmedClick); 
            
            #line default
            #line hidden
            return;
            case 6:
            this.btnSuspend = ((System.Windows.Controls.Button)(target));
            
            #line 114 "..\..\..\..\..\SubParts\AlarmListPanel.xaml"
            this.btnSuspend.Click += new System.Windows.RoutedEventHandler(this.btnSuspendClick);

            #line default
            #line hidden
            return;
            case 7:
            this.btnAllReset = ((System.Windows.Controls.Button)(target));
            
            #line 117 "..\..\..\..\..\SubParts\AlarmListPanel.xaml"
            this.btnAllReset.Click += new System.Windows.RoutedEventHandler(this.btnAllResetClick);

            #line default
            #line hidden
            return;
            case 8:
            this.button0 = ((System.Windows.Controls.Button)(target));
            
            #line 121 "..\..\..\..\..\SubParts\AlarmListPanel.xaml"
            this.button0.Click += new System.Windows.RoutedEventHandler(this.Ack_Action_button_Click);
            
            #line default
            #line hidden
            return;
            case 9:
            this.button1 = ((System.Windows.Controls.Button)(target));
            
            #line 122 "..\..\..\..\..\SubParts\AlarmListPanel.xaml"
            this.button1.Click += new System.Windows.RoutedEventHandler(this.Ack_Action_button_Click);
            
            #line default
            #line hidden
            return;
            case 10:
            this.button2 = ((System.Windows.Controls.Button)(target));
            
            #line 123 "..\..\..\..\..\SubParts\AlarmListPanel.xaml"
            this.button2.Click += new System.Windows.RoutedEventHandler(this.Ack_Action_button_Click);
            
            #line default
            #line hidden
            return;
            case 11:
            this.button3 = ((System.Windows.Controls.Button)(target));
            
            #line 124 "..\..\..\..\..\SubParts\AlarmListPanel.xaml"
            this.button3.Click += new System.Windows.RoutedEventHandler(this.Ack_Action_button_Click);
            
            #line default
            #line hidden
            return;
            case 12:
            this.button4 = ((System.Windows.Controls.Button)(target));
            
            #line 125 "..\..\..\..\..\SubParts\AlarmListPanel.xaml"
            this.button4.Click += new System.Windows.RoutedEventHandler(this.Ack_Action_button_Click);
            
            #line default
            #line hidden
            return;
            case 13:
            this.button5 = ((System.Windows.Controls.Button)(target));
            
            #line 126 "..\..\..\..\..\SubParts\AlarmListPanel.xaml"
            this.button5.Click += new System.Windows.RoutedEventHandler(this.Ack_Action_button_Click);
            
            #line default
            #line hidden
            return;
            case 14:
            this.button6 = ((System.Windows.Controls.Button)(target));
            
            #line 127 "..\..\..\..\..\SubParts\AlarmListPanel.xaml"
            this.button6.Click += new System.Windows.RoutedEventHandler(this.Ack_Action_button_Click);
            
            #line default
            #line hidden
            return;
            case 15:
            this.button7 = ((System.Windows.Controls.Button)(target));
            
            #line 128 "..\..\..\..\..\SubParts\AlarmListPanel.xaml"
            this.button7.Click += new System.Windows.RoutedEventHandler(this.Ack_Action_button_Click);
            
            #line default
            #line hidden
            return;
            case 16:
            this.button8 = ((System.Windows.Controls.Button)(target));
            
            #line 129 "..\..\..\..\..\SubParts\AlarmListPanel.xaml"
            this.button8.Click += new System.Windows.RoutedEventHandler(this.Ack_Action_button_Click);
            
            #line default
            #line hidden
            return;
            case 17:
            this.button9 = ((System.Windows.Controls.Button)(target));
            
            #line 130 "..\..\..\..\..\SubParts\AlarmListPanel.xaml"
            this.button9.Click += new System.Windows.RoutedEventHandler(this.Ack_Action_button_Click);
            
            #line default
            #line hidden
            return;
            case 18:
            this.scrollViewer1 = ((System.Windows.Controls.ScrollViewer)(target));
            return;
            case 19:
            this.AlarmList = ((System.Windows.Controls.StackPanel)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
