namespace dorlanix.Session
{
	// Note that this class is exposed to data binding usage.
	public class BridgeData
	{
		public string owner = "";
        public string label = "";
        public int id = -1;
        public int location = -1;
        public bool available = true;

		/// <summary>
		/// The constructor sets all fields but available, which always starts true.
		/// </summary>
		public BridgeData(string owner, string label, int id, int location)
		{
            this.owner = owner;
			this.label = label;
			this.id = id;
			this.location = location;
		}
	}
}
