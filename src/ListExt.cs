/*
 * Removes a list's last item; an empty list throws, as RemoveAt(-1) does.
 */
using System.Collections.Generic;

public static class ListExt
{
	public static void RemoveLast<T>(this List<T> self)
	{
		self.RemoveAt(self.Count - 1);
	}
}
