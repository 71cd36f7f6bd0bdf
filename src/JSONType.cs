/// <summary>
/// Lists the seven kinds of value a JSON node can hold, from null to object.
/// </summary>
public enum JSONType
{
	Null,
	Bool,
	Int,
	Float,
	String,
	Array,
	Object
};
