/*
 * Carries navigation data between views: the target window, view and region, a payload value with
 * its type, several GUID keys, an optional DataTable, a popup view with its data context, and the
 * event aggregator to publish through.
 */
using System;
using System.Data;
 
namespace Navigation
{
	public class KeyObject
	{
		private Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventaggregator;
		public string WindowName { get; set; }
		public string View { get; set; }
		public string Region { get; set; }
		public object Value { get; set; }
		public Type Typ { get; set; }
		public Guid PrimaryKey { get; set; }
		public Guid SecondKey { get; set; }
		public Guid MenueMainId { get; set; }
		public Guid ViewGuid { get; set; }

		public DataTable table { get; set; }

		public object PopUpDataContext { get; set; }
		public object PopUpView { get; set; }

		public Microsoft.Practices.Prism.PubSubEvents.IEventAggregator EventAggregator
		{
			get { return eventaggregator; }
			set { eventaggregator = value; }
		}
	}

}
