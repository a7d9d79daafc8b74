using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The record panel: the world total with its share of the section's target, and the total of
/// each of the 25 status categories.
/// </summary>
public class RecordManager : MonoBehaviour
{
	public Text totalWorldText;
	// In the order of SentenceManager.StatusKeys.
	public Text[] statusWorldTexts;

	/// <summary>
	/// Sets TotalWorldPercent and shows the totals.
	/// </summary>
	public void Redisplay ()
	{
		GameData data = DataManager.LoadData;
		data.TotalWorldPercent = data.TotalWorldPlus / (float)data.TargetMoney;
		totalWorldText.text = ResultManager.ConvertPopulationText (data.TotalWorldPlus) + "\u00A0(目標の" + Mathf.Round (data.TotalWorldPercent * 100).ToString () + "%)";

		long[] worlds = new long[] {
			data.PedigreeWorld, data.SportsWorld, data.MusicWorld, data.IllustWorld, data.LiteratureWorld,
			data.MachineWorld, data.CommunicationWorld, data.EducationWorld, data.MedicineWorld,
			data.EntertainmentWorld, data.NatureWorld, data.CraftsmanWorld, data.PhysicalWorld,
			data.ServantWorld, data.BrainWorld, data.FoodWorld, data.CreatorWorld, data.ForeignCoWorld,
			data.AestheticsWorld, data.BusinessWorld, data.MathematicsWorld, data.LawWorld,
			data.IndividualWorld, data.CuriosityWorld, data.FantasyWorld
		};
		for (int i = 0; i < worlds.Length; i++) {
			statusWorldTexts [i].text = SentenceManager.ConvertStatusText (SentenceManager.StatusKeys [i]) + "\u00A0" + ResultManager.ConvertPopulationText (worlds [i]);
		}
	}
}
