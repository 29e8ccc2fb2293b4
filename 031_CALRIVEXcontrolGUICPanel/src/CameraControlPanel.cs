/*
 * Holds the view-model state for the fog compensation level, a rounded double inside the range 0
 * to 127 that starts at 64. It also provides a custom slider that exposes its thumb drag steps as
 * public events. Bindings read the level and the fixed range and step properties. Four lazily
 * created commands step the level by 1 or 10 and clamp it at the limits. Each assignment that
 * really changes the rounded value raises PropertyChanged, so bound views refresh.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CALRIVEX.control.GUI.CPanel
{
    /// <summary>
    /// Implements INotifyPropertyChanged directly. Every bindable change goes through
    /// RaisePropertyChanged with the property name as a string.
    /// </summary>
    public class INotifyPropertyChangedCameraControlPanel : System.ComponentModel.INotifyPropertyChanged
    {
        private const double FogCompLevelDefault = 64d;

        private double _dblFogCompLevel = FogCompLevelDefault;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// gesetztes value wird auf ganze Zahl gerundet.
        /// </summary>
        public double FogCompLevel
        {
            get
            {
                return _dblFogCompLevel;
            }

            set
            {
                // Math.Round without a MidpointRounding argument rounds halves to the even
                // neighbour, so 64.5 becomes 64 and 65.5 becomes 66. The setter rounds but never
                // clamps, so only the step commands keep the value between the minimum and the
                // maximum.
                double dblValue = System.Math.Round(value);

                // wert hat sich geändert
                if (_dblFogCompLevel != dblValue)
                {
                    _dblFogCompLevel = dblValue;
                    RaisePropertyChanged("FogCompLevel");
                }
            }
        }



        /// <summary>
        /// The range and step fields have getters only and nothing in the class assigns them again,
        /// so the limits stay at 0 and 127 and the steps at 1 and 10.
        /// </summary>
        private double _dblFogCompLevelMaximum = 127;
        public double FogCompLevelMaximum
        {
            get
            {
                return _dblFogCompLevelMaximum;
            }
        }

        private double _dblFogCompLevelMinimum = 0;
        public double FogCompLevelMinimum
        {
            get
            {
                return _dblFogCompLevelMinimum;
            }
        }

        private double _dblFogCompLevelSmallChange = 1;
        public double FogCompLevelSmallChange
        {
            get
            {
                return _dblFogCompLevelSmallChange;
            }
        }

        private double _dblFogCompLevelLargeChange = 10;
        public double FogCompLevelLargeChange
        {
            get
            {
                return _dblFogCompLevelLargeChange;
            }
        }

        private ICommand _CommandFogCompIncreaseSmall = null;
        public ICommand FogCompIncreaseSmall
        {
            get
            {
                // Each command is built on first access and then cached, so every binding to the
                // property shares one instance.
                if (_CommandFogCompIncreaseSmall == null)
                {
                    _CommandFogCompIncreaseSmall = new DelegateCommand
                    {
                        ExecuteHandler = FogCompIncreaseSmallExecute,
                        CanExecuteHandler = CommandCanExecute
                    };
                }
                return _CommandFogCompIncreaseSmall;
            }
        }

        private ICommand _CommandFogCompDecreaseSmall = null;
        public ICommand FogCompDecreaseSmall
        {
            get
            {
                if (_CommandFogCompDecreaseSmall == null)
                {
                    _CommandFogCompDecreaseSmall = new DelegateCommand
                    {
                        ExecuteHandler = FogCompDecreaseSmallExecute,
                        CanExecuteHandler = CommandCanExecute
                    };
                }
                return _CommandFogCompDecreaseSmall;
            }
        }

        private ICommand _CommandFogCompIncreaseLarge = null;
        public ICommand FogCompIncreaseLarge
        {
            get
            {
                if (_CommandFogCompIncreaseLarge == null)
                {
                    _CommandFogCompIncreaseLarge = new DelegateCommand
                    {
                        ExecuteHandler = FogCompIncreaseLargeExecute,
                        CanExecuteHandler = CommandCanExecute
                    };
                }
                return _CommandFogCompIncreaseLarge;
            }
        }

        private ICommand _CommandFogCompDecreaseLarge = null;
        public ICommand FogCompDecreaseLarge
        {
            get
            {
                if (_CommandFogCompDecreaseLarge == null)
                {
                    _CommandFogCompDecreaseLarge = new DelegateCommand
                    {
                        ExecuteHandler = FogCompDecreaseLargeExecute,
                        CanExecuteHandler = CommandCanExecute
                    };
                }
                return _CommandFogCompDecreaseLarge;
            }
        }

        /// <summary>
        /// The handlers are optional. With no CanExecuteHandler the command always reports that it
        /// can execute, and with no ExecuteHandler, Execute does nothing.
        /// </summary>
        public class DelegateCommand : ICommand
        {
            public Action<object> ExecuteHandler
            {
                get;
                set;
            }

            public Func<object, bool> CanExecuteHandler
            {
                get;
                set;
            }

            public event EventHandler CanExecuteChanged;
            /// <summary>
            /// Nothing in this class calls this method, and CommandCanExecute always returns true,
            /// so bound controls are never disabled.
            /// </summary>
            public void RaiseCanExecuteChanged()
            {
                if (CanExecuteChanged != null)
                {
                    CanExecuteChanged(this, null);
                }
            }

            public bool CanExecute(object parameter)
            {
                if (CanExecuteHandler != null)
                {
                    return CanExecuteHandler(parameter);
                }
                return true;
            }

            public void Execute(object parameter)
            {
                if (ExecuteHandler != null)
                {
                    ExecuteHandler(parameter);
                }
            }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private bool CommandCanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Clamps at the minimum instead of skipping the step. A level of 0.6 cannot occur because
        /// the setter rounds, so a level of 0 stays at 0.
        /// </summary>
        private void FogCompDecreaseSmallExecute(object param)
        {
            if ((FogCompLevel - FogCompLevelSmallChange) >= FogCompLevelMinimum)
            {
                FogCompLevel -= FogCompLevelSmallChange;
            }
            else
            {
                FogCompLevel = FogCompLevelMinimum;
            }
        }

        private void FogCompIncreaseSmallExecute(object param)
        {
            if ((FogCompLevel + FogCompLevelSmallChange) <= FogCompLevelMaximum)
            {
                FogCompLevel += FogCompLevelSmallChange;
            }
            else
            {
                FogCompLevel = FogCompLevelMaximum;
            }
        }

        /// <summary>
        /// If the step would pass the minimum, the level is set to the minimum. For example, level
        /// 5 minus 10 gives -5, which is below 0, so the level becomes 0.
        /// </summary>
        private void FogCompDecreaseLargeExecute(object param)
        {
            if ((FogCompLevel - FogCompLevelLargeChange) >= FogCompLevelMinimum)
            {
                FogCompLevel -= FogCompLevelLargeChange;
            }
            else
            {
                FogCompLevel = FogCompLevelMinimum;
            }
        }

        /// <summary>
        /// If the step would pass the maximum, the level is set to the maximum. For example, level
        /// 120 plus 10 gives 130, which is above 127, so the level becomes 127. From 127 the
        /// assignment leaves the value unchanged and raises no notification.
        /// </summary>
        private void FogCompIncreaseLargeExecute(object param)
        {
            if ((FogCompLevel + FogCompLevelLargeChange) <= FogCompLevelMaximum)
            {
                FogCompLevel += FogCompLevelLargeChange;
            }
            else
            {
                FogCompLevel = FogCompLevelMaximum;
            }
        }

        /// <summary>
        /// Sets the level to the default even though the field initialiser already did. No
        /// notification is raised because the assignment bypasses the setter.
        /// </summary>
        public INotifyPropertyChangedCameraControlPanel()
        {
            _dblFogCompLevel = FogCompLevelDefault;
        }

        ~INotifyPropertyChangedCameraControlPanel()
        {
        }

        /// <summary>
        /// Goes through the property setter, so listeners are notified only when the level was not
        /// already 64.
        /// </summary>
        public void FogCompLevelReset()
        {
            this.FogCompLevel = FogCompLevelDefault;
        }
    }

    /// <summary>
    /// Turns the slider's protected thumb drag overrides into public events. Listeners can then
    /// react when a drag starts, moves and ends, for example to send a value only when the drag
    /// completes.
    /// </summary>
    public class SliderFogComp : Slider
    {
        protected override void OnThumbDragCompleted(System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // The base handler runs first, so the slider has finished its own drag handling before
            // any subscriber is called.
            base.OnThumbDragCompleted(e);
            if (ThumbDragCompleted != null)
            {
                ThumbDragCompleted(this, e);
            }
        }

        public event System.Windows.Controls.Primitives.DragCompletedEventHandler ThumbDragCompleted;

        protected override void OnThumbDragStarted(System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            base.OnThumbDragStarted(e);
            if (ThumbDragStarted != null)
            {
                ThumbDragStarted(this, e);
            }
        }

        public event System.Windows.Controls.Primitives.DragStartedEventHandler ThumbDragStarted;

        protected override void OnThumbDragDelta(System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            base.OnThumbDragDelta(e);
            if (ThumbDragDelta != null)
            {
                ThumbDragDelta(this, e);
            }
        }

        public event System.Windows.Controls.Primitives.DragDeltaEventHandler ThumbDragDelta;
    }
}
