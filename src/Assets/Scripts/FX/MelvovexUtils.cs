/*
 * Namespace holding one empty static class with no members.
 */
namespace MelvovexUtils {
	public static class Utils {}
}
