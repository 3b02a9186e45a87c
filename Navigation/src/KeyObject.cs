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
		public System.Type Typ { get; set; }
		public System.Guid PrimaryKey { get; set; }
		public System.Guid SecondKey { get; set; }
		public System.Guid MenueMainId { get; set; }
		public System.Guid ViewGuid { get; set; }

		public System.Data.DataTable table { get; set; }

		public object PopUpDataContext { get; set; }
		public object PopUpView { get; set; }

		public Microsoft.Practices.Prism.PubSubEvents.IEventAggregator EventAggregator
		{
			get { return eventaggregator; }
			set { eventaggregator = value; }
		}
	}

}
