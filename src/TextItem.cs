/// <summary>
/// Adds nothing to ListItem, using its value, toggle and sprite handling as they are.
/// </summary>
public class TextItem : ListItem {

}
