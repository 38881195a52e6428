/*
 * Plain data item holding an image name and two text values.
 */
namespace Bill.Controls
{
    public class ImageAndTextElement
    {
        public string ImageName { get; set; }

        public string EditTextValue { get; set; }

        public string PickerTextValue { get; set; }
    }
}
