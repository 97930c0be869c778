/*
 * Names the kinds of change a file can have, numbered 0 through 6 in order.
 */
namespace TFSChangeLog.Operations.Services
{
	public enum ChangeTypeFlags
	{
	    None,
	    Add,
	    Delete,
	    Edit,
	    Rename,
	    Undelete,
	    RenameEdit
	}
}
