/*
 * Models one point on an airflow curve: it derives a clamped pressure from the flow and picks
 * tooltip text and a marker size by the point's kind. Setting Flow or k reruns Recalculate, which
 * reads Area and Constant as they are at that moment, so set those two before Flow or k. Only the
 * Flow setter raises change notifications.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace WpfLnsControlLibrary.Monitoring
{
	public class FlowMeasurement: INotifyPropertyChanged
	{
		public enum FLOW_INSTANCE
		{
			Zero,
			Bypass,
			Minimum,
			Heat,
			Maximum,
			Nominal,
			FlowSetpoint,
			AcutalFlow,
			IncrementPoint
		}
		public FLOW_INSTANCE Type { get; set; }
		public event PropertyChangedEventHandler PropertyChanged;

		public double Pressure { get; set; }
		
		public int Constant = 4005;
		private int _Flow= 0;
		public int Flow 
		{ 
			get
			{
				return _Flow;
			}

			set
			{
				_Flow = value;
				Recalculate();
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Flow"));
					PropertyChanged(this, new PropertyChangedEventArgs("Pressure"));
				}
			}
		}
			
		public double Area { get; set; }

		private double _k = 0;

		public double k 
		{ 
			get
			{
				return _k;
			}

			set
			{
				// Updates Pressure but raises no PropertyChanged, so bound views see the new
				// pressure only after the next Flow change.
				_k = value;
				Recalculate();
			}
		}

		void Recalculate()
		{
			try
			{
				// Pressure is (Flow / Area / Constant)^2 * k clamped to 0..1000; e.g. Flow 4005,
				// Area 1, k 2 gives 1^2 * 2 = 2. With Area 0 the ratio is infinite and clamps to
				// 1000, or becomes NaN when k or Flow is 0.
				Pressure = Math.Min(1000, Math.Max(0, Math.Pow((_Flow / Area / Constant), 2) * _k));
				// Math.Max and Math.Min pass NaN through, so it is mapped to 0 here.
				if (double.IsNaN(Pressure))
					Pressure = 0;
			}
			catch
			{
				Pressure = 0;
			}
		}

		public string FormattedToolTip
		{
			get
			{
				switch (Type)
				{
					case FLOW_INSTANCE.Zero:
						return "Zero Flow: 0 " + UNIT_SYMBOL.AIR_FLOW;
					case FLOW_INSTANCE.Bypass:
						// For the limit points a non-positive flow is shown as zero flow, while
						// the actual and setpoint kinds show the raw value even when negative.
						if (Flow <= 0)
							return "Zero Flow: 0 " + UNIT_SYMBOL.AIR_FLOW;
						else
							return "Bypass Flow: " + Flow.ToString() + " " + UNIT_SYMBOL.AIR_FLOW;
					case FLOW_INSTANCE.Minimum:
						if (Flow <= 0)
							return "Zero Flow: 0 " + UNIT_SYMBOL.AIR_FLOW;
						else
							return "Minimum Flow: " + Flow.ToString() + " " + UNIT_SYMBOL.AIR_FLOW;

					case FLOW_INSTANCE.Heat:
						if (Flow <= 0)
							return "Zero Flow: 0 " + UNIT_SYMBOL.AIR_FLOW;
						else
							return "Heating Flow: " + Flow.ToString() + " " + UNIT_SYMBOL.AIR_FLOW;

					case FLOW_INSTANCE.Maximum:
						if (Flow <= 0)
							return "Zero Flow: 0 " + UNIT_SYMBOL.AIR_FLOW;
						else
							return "Maximum Flow: " + Flow.ToString() + " " + UNIT_SYMBOL.AIR_FLOW;
					
					case FLOW_INSTANCE.Nominal:
						if (Flow <= 0)
							return "Zero Flow: 0 " + UNIT_SYMBOL.AIR_FLOW;
						else
							return "Nominal Flow: " + Flow.ToString() + " " + UNIT_SYMBOL.AIR_FLOW;
					
					case FLOW_INSTANCE.AcutalFlow:
						return "Current Box Flow: " + Flow.ToString() + " " + UNIT_SYMBOL.AIR_FLOW;
					
					case FLOW_INSTANCE.FlowSetpoint:
						return "Current Box Setpoint Flow: " + Flow.ToString() + " " + UNIT_SYMBOL.AIR_FLOW;
					default:
						return "This should not be showing?";
				}
			}
			set
			{
			}
		}

		/// <summary>
		/// IncrementPoint matches no case and gets size 0.
		/// </summary>
		public double Size
		{
			get
			{
				switch (Type)
				{
					case FLOW_INSTANCE.Zero:
					case FLOW_INSTANCE.Bypass:
					case FLOW_INSTANCE.Minimum:
					case FLOW_INSTANCE.Heat:
					case FLOW_INSTANCE.Maximum:
						return 8;

					case FLOW_INSTANCE.Nominal:
					case FLOW_INSTANCE.AcutalFlow:
					case FLOW_INSTANCE.FlowSetpoint:
						return 12;
				}

				return 0;
			}
		}

	
	}
}
