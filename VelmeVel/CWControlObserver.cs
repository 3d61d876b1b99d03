using System;
using System.Windows.Forms;
using SDKTYPELIBLib;
using ZenbeFen.JobManager;

namespace VelmeVel
{
	/// <summary>
	/// Summary for CWControlObserver .
	/// concreted observer for a "Label" and "Value" control
	/// </summary>
	public class CWControlObserver : CWSingleObserver
	{
        #region Member Variables
        Control _LabelControl;
        bool    _bLabelHandling;
        bool    _bLabelValidity;
        Control _ValueControl;
        bool    _bValueHandling;
        bool    _bValueValidity;
        #endregion

        #region c'tors
        public CWControlObserver( enumSDKAccessType enAccess, string ParameterName, 
            Control labelControl ) 
            : this( enAccess, ParameterName, labelControl, true, true, null, false, false )
        {}

        public CWControlObserver( enumSDKAccessType enAccess, string ParameterName, 
                                  Control labelControl, bool bUseLabelHandling, 
                                  bool bUseLabelValidity ) 
                : this( enAccess, ParameterName, labelControl, bUseLabelHandling, 
                        bUseLabelValidity, null, false, false )
        {}

        public CWControlObserver( enumSDKAccessType enAccess, string ParameterName, 
                                    Control labelControl, bool bUseLabelHandling, bool bUseLabelValidity, 
                                    Control valueControl, bool bUseValueHandling, bool bUseValueValidity ) 
            : base( enAccess, ParameterName, new enumSDKStdAttributeObserver[]{} )
		{
            // At least one control is required, because with neither control there is nothing to
            // observe and no attribute would be registered.
            if ( labelControl == null && valueControl == null )
                throw new Exception( "CWControlObserver doesn't make sense without referencing any control (LabelControl and/or ValueControl)\n" );

            _LabelControl      = labelControl;
            _ValueControl      = valueControl;

            _bLabelHandling   = bUseLabelHandling;
            _bLabelValidity   = bUseLabelValidity;
            _bValueHandling   = bUseValueHandling;
            _bValueValidity   = bUseValueValidity;

            // Each attribute is registered only when a control exists to show it, so a label-only
            // observer never receives value updates.
            if( _LabelControl != null )
                AddAttribute( enumSDKStdAttributeObserver.enLabel );
			
            if( _ValueControl != null )
                AddAttribute( enumSDKStdAttributeObserver.enValue );

            // Handling is observed once if either control asked for it; the per-control flags are
            // checked again in Update so only the requesting control reacts.
            if( ( _LabelControl != null && _bLabelHandling ) ||
                ( _ValueControl != null && _bValueHandling ) )
                AddAttribute( enumSDKStdAttributeObserver.enHandling );

            if( ( _LabelControl != null && _bLabelValidity ) ||
                ( _ValueControl != null && _bValueValidity ) )
                AddAttribute( enumSDKStdAttributeObserver.enValidity );
		}


		#endregion 
        public override void Release()
        {
            // Dropping the control references before the base release means an update arriving
            // late finds null controls and changes nothing.
            _LabelControl = null;
            _ValueControl = null;
            base.Release();
        }

		#region Event member functions
		/// <summary>	
		/// Update function, will be called when a parameter attribute has changed.
		/// should be override if observable attributes types Long, double,...
		/// must be called from SDK part to update display.
		/// See Update(int hHandle, string bstrCurrentLabel) for string attributes.
		/// </summary>
		/// <param name="hObserver">	handle associated to special observer </param>
		/// <param name="varNewValue">	parameter's new value (attributs's new value)</param>
		/// <returns>	
		/// no return value.
		/// </returns>
		public override void Update(int hObserver, object  varNewValue)
		{
            switch( hObserver )
            {
                case (Int32)enumSDKStdAttributeObserver.enHandling:
                    {
                        // Only bit 0x02 of the handling value decides the enabled state, so for
                        // example a value of 3 enables the control and a value of 1 disables it.
                        if( _LabelControl != null && _bLabelHandling )
                            if( ( (Int32)varNewValue & 0x02 ) > 0 )
                                _LabelControl.Enabled = true;
                            else
                                _LabelControl.Enabled = false;

                        if( _ValueControl != null && _bValueHandling )
                            if( ( (Int32)varNewValue & 0x02 ) > 0 )
                                _ValueControl.Enabled = true;
                            else
                                _ValueControl.Enabled = false;
                        
                        break;
                    }
                case (Int32)enumSDKStdAttributeObserver.enValidity:
                    {
                        if( _LabelControl != null && _bLabelValidity )
                            _LabelControl.Visible = (Boolean)varNewValue;

                        if( _ValueControl != null && _bValueValidity )
                            _ValueControl.Visible = (Boolean)varNewValue;

                        break;
                    }
                // The label attribute is not handled here, because label text arrives through the
                // string overload of Update.
                case (Int32)enumSDKStdAttributeObserver.enValue:
                    {
                        if( _ValueControl != null )
                            _ValueControl.Text = FormatText( varNewValue );

                        break;
                    }
                default:
                    break;
            }


		}

		/// <summary>	
		/// Update function, will be called when a parameter string attribute has changed.
		/// should be override if observable attributes types string.
		/// must be called from SDK part to update display.
		/// </summary>
		/// <param name="hHandle">	handle associated to special observer </param>
		/// <param name="bstrCurrentLabel">	
		///         parameter's new value (attributs's new value)</param>
		/// <returns>	
		/// no return value.
		/// </returns>
		public override void Update(int hHandle, string bstrCurrentLabel)
		{
            // Every string update is written to the label, whatever handle it carries, because the
            // label is the only string attribute this observer registers.
            if( _LabelControl != null )
                _LabelControl.Text = bstrCurrentLabel;
		}

        /// <summary>
        /// Override this to change how a value is shown; the default calls ToString, so a null
        /// value throws here.
        /// </summary>
        public virtual string FormatText( object varNewValue )
        {
            return varNewValue.ToString();
        }
        #endregion Event member functions
	}
}
