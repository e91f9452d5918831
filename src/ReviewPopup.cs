/*
 * Asks the player for a store review, and opens the market page when they accept.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviewPopup : JS.Popup
{
	[SerializeField] Text _msg;
	[SerializeField] Text _laterLabel;
	[SerializeField] Text _goToReviewLabel;

	public void Open()
	{
		Lang.Set(_msg, "review_popup_msg");
		Lang.Set(_laterLabel, "review_popup_later");
		Lang.Set(_goToReviewLabel, "review_popup_review");

		Controller.Open();

		// The review-request condition is reset as soon as the popup is shown, whatever the player
		// then chooses.
		Util.SetReviewRequestConditionSatisfied(false);
	}

	public void OnGoToReviewClicked()
	{
		// Marks the review as done before leaving for the store page, then closes the popup.
		Util.SetReviewCompleted();
		NativeUtil.OpenMarketPage();
		Controller.Close();
	}
}
