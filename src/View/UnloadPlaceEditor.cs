using Manager.Model.SqlTables;

namespace Manager.View
{
    /// <summary>
    /// The place editor of LoadPlaceEditor.xaml, titled for the unload place.
    /// </summary>
    public class UnloadPlaceEditor : LoadPlaceEditor
    {
        public UnloadPlaceEditor(Places place) : base(place)
        {
            Title = "Место выгрузки";
        }
    }
}
