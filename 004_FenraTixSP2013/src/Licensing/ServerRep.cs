/*
 * Carries a server's Guid and name as a serializable SharePoint object; both backing fields are
 * marked Persisted for the auto-serializing base class.
 */
using System;
using Microsoft.SharePoint.Administration;

namespace FenraTix.SP2013.Licensing {
	[Serializable]
	public class ServerRep : SPAutoSerializingObject, IServerRep {
		// Fields
		[Persisted]
		private Guid _Id;
		[Persisted]
		private string _Name;

		// Constructors
		public ServerRep() { }

		// Properties
		public Guid Id {
			get { return _Id; }
			set { _Id = value; }
		}

		public string Name {
			get { return _Name; }
			set { _Name = value; }
		}
	}
}
