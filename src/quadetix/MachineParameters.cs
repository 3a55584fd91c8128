/*
 * Bundles one instance of each machine-data part, all created in the constructor so that no field
 * starts null. Save has an empty body.
 */
namespace quadetix 
{
	public class MachineParameters 
	{
		public FlashInfo			flashinfo;
		public MachineInfo		    machineinfo;
		public OSVersionInfo		osversioninfo;
		public ToolInfo			    toolinfo;
		public MemInfo			    meminfo;
		public FileInfo			    fileinfo;

		public MachineParameters()
		{
			flashinfo=new FlashInfo();
			machineinfo=new MachineInfo();
			osversioninfo=new OSVersionInfo();
			toolinfo=new ToolInfo();
			meminfo=new MemInfo();
			fileinfo=new FileInfo();
		}

		public void Save()
		{
		}
	}
}
