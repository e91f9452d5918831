/*
 * Builds the pub item grid from pooled PubItemView objects and handles their buy and equip
 * actions. UpdateGridView clears the pooled children, creates one view per PubItemInfo in list
 * order, and for a pet list reports the equipped pet as selected. A purchase checks the count or
 * level against its cap, then checks wealth, applies the change through Data, refreshes views,
 * fires the wealth-changed and selected callbacks, and shows a toast. Soulstone-priced pet levels
 * and every artifact level go through the confirmation popup first. Init must run before
 * UpdateGridView, because each item is given the selection callback when it is created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup), typeof(RectTransform))]
public class PubGridView : MonoBehaviour
{
	#region Variables

	[SerializeField] private BuyConfirmPopup _buyConfirmPopup;

	private Action<PubItemView> m_OnItemSelected;
	private Action m_OnWealthChanged;

	/// <summary>
	/// Holds the views in creation order; it is cleared together with the pooled children.
	/// </summary>
	private List<PubItemView> mItems = new List<PubItemView>();

	#endregion

	#region Runtime Methods

	public void Init(Action<PubItemView> onItemSelected, Action onWealthChanged)
	{
		m_OnItemSelected = onItemSelected;
		m_OnWealthChanged = onWealthChanged;
	}

	public void UpdateGridView(List<PubItemInfo> itemInfos)
	{
		// Clear view.
		ClearGridView();

		// Create views.
		CreateItems(itemInfos);

        // Update default.
        if (itemInfos.Count > 0)
        {
            // Only the first item's type is checked, so a list that starts with a pet is handled
            // as a pet list. The equipped pet's view is passed to the selection callback; if no
            // view matches, nothing is selected.
            if (itemInfos[0].pubItemType.Equals(PubItemType.pet))
            {
                var item = mItems.Find(x => x.id.Equals(Data.EquippedPetId));
                if (item != null && m_OnItemSelected != null)
                {
                    m_OnItemSelected(item);
                }
            }
        }
	}

	private void ClearGridView()
	{
		mItems.Clear();

		Util.ClearPooledChildren(transform);
	}

	private void CreateItems(List<PubItemInfo> itemInfos)
	{
		for (int i = 0; i < itemInfos.Count; ++i)
		{
			var info = itemInfos[i];

			// Each view comes from PoolMgr and is parented with worldPositionStays false so the
			// grid layout places it. SetAsLastSibling keeps the sibling order the same as the list
			// order.
			GameObject go = PoolMgr.Get("PubItemView", 1);
			go.transform.SetParent(transform, false);
			go.transform.SetAsLastSibling();

			var item = go.GetComponent<PubItemView>();
			item.Init(info, m_OnItemSelected, OnItemBuyButtonClicked, OnEquipButtonClicked);

			mItems.Add(item);
		}
	}

	#endregion

	#region Other Methods

	private void OnEquipButtonClicked(PubItemView itemView)
	{
		if (itemView.pubItemType.Equals(PubItemType.pet))
		{
			PetId petId = (PetId)itemView.id;
			int petLevel = Data.GetPetLevel(petId);
			// Equipping acts only on an owned pet (level above zero) that is not already equipped;
			// clicking the equipped pet does nothing.
			if (petLevel > 0 && ((int)petId) != Data.EquippedPetId)
			{
				Data.SetEquippedPetId((int)petId, dbSync: true);

				// All views are refreshed because the equip mark moves from the old pet's cell to
				// the new one.
				UpdateAllViews();

				if (m_OnItemSelected != null)
				{
					m_OnItemSelected(itemView);
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds each item as a pet entry from its id. It is called only from the pet equip path and
	/// the soulstone pet purchase path.
	/// </summary>
	private void UpdateAllViews()
	{
		foreach (var item in mItems)
		{
			PubItemInfo newInfo = PubItemInfo.CreateFromPet(Const.FindPetinfo((PetId)item.id));
			item.UpdateView(newInfo);
		}
	}

	private void OnItemBuyButtonClicked(PubItemView itemView)
	{
		if (itemView.pubItemType.Equals(PubItemType.scroll))
		{
			// Scroll.
			const int max = 9;

			ScrollId scrollId = (ScrollId)itemView.id;
			int current = Data.GetScrollCount(scrollId);
			// Scrolls are counted, not levelled, and capped at 9. With 8 owned one more can be
			// bought; with 9 the no-more-purchase toast is shown.
			if (current < max)
			{
				// Buy.
				WealthType wealthType = Const.GetPubItemCostWealthType(itemView.pubItemType, int.MinValue);
				var scrollInfo = Const.FindScrollInfo(scrollId);
				int cost = scrollInfo.price;
				bool hasEnough = Util.HasEnoughWealth(wealthType, cost);
				if (hasEnough)
				{
					// If Data.BuyScroll returns false, the view is left unchanged and no callback
					// or toast fires.
					bool dirty = Data.BuyScroll(scrollId);
					if (dirty)
					{
						PubItemInfo newInfo = PubItemInfo.CreateFromScroll(Const.FindScrollInfo(scrollId));
						itemView.UpdateView(newInfo);

						if (m_OnWealthChanged != null)
						{
							m_OnWealthChanged();
						}

						if (m_OnItemSelected != null)
						{
							m_OnItemSelected(itemView);
						}

						// Toast.
						FloatingText.ShowNoti(Lang.Get("common_floating_purchase_complete_long"));
					}
				}
				else
				{
					// Toast.
					FloatingText.ShowNoti(Util.GetLackOfWealthString(wealthType));
				}
			}
			else
			{
				// Toast.
				FloatingText.ShowNoti(Lang.Get("scroll_no_more_purchase"));
			}
		}
		else if (itemView.pubItemType.Equals(PubItemType.pet))
		{
			// Pet.
			PetId petId = (PetId)itemView.id;
			// Both the cost and its wealth type are looked up with the current level, so each
			// purchase prices the next level up.
			int current = Data.GetPetLevel(petId);
			int max = Calc.GetPetMaxLevel(petId);
			if (current < max)
			{
				// Buy.
				WealthType wealthType = Const.GetPubItemCostWealthType(itemView.pubItemType, current);
				int cost = Calc.GetPetLevelUpCost(petId, current);
				bool hasEnough = Util.HasEnoughWealth(wealthType, cost);
				if (hasEnough)
				{
					// Soulstone-priced levels wait for confirmation, then also equip the pet and
					// refresh every view. Other currencies level up at once and refresh only this
					// cell.
					if (wealthType.Equals(WealthType.soulstone))
					{
						// Buy confirmation.
						string question = Lang.Get("pet_buy_question");
						_buyConfirmPopup.Open(question, itemView.icon, itemView.itemName, itemView.costString, WealthType.soulstone, () =>
						{
							bool dirty = Data.PetLevelUp(petId);
							if (dirty)
							{
								Data.SetEquippedPetId((int)petId, dbSync: true);

								UpdateAllViews();

								if (m_OnWealthChanged != null)
								{
									m_OnWealthChanged();
								}

								if (m_OnItemSelected != null)
								{
									m_OnItemSelected(itemView);
								}

								// Toast.
								FloatingText.ShowNoti(Lang.Get("pet_buy_success"));
							}
						});
					}
					else
					{
						bool dirty = Data.PetLevelUp(petId);
						if (dirty)
						{
							PubItemInfo newInfo = PubItemInfo.CreateFromPet(Const.FindPetinfo(petId));
							itemView.UpdateView(newInfo);

							if (m_OnWealthChanged != null)
							{
								m_OnWealthChanged();
							}

							if (m_OnItemSelected != null)
							{
								m_OnItemSelected(itemView);
							}

							// Toast
							FloatingText.ShowNoti(Lang.Get("pet_upgrade_success"));
						}
					}
				}
				else
				{
					FloatingText.ShowNoti(Util.GetLackOfWealthString(wealthType));
				}
			}
			else
			{
				// Toast.
				FloatingText.ShowNoti(Lang.Get("common_floating_max_level"));
			}
		}
		else if (itemView.pubItemType.Equals(PubItemType.artifact))
		{
			// Artifact.
			ArtifactId artifactId = (ArtifactId)itemView.id;
			int current = Data.GetArtifactLevel(artifactId);
			int max = Calc.GetArtifactMaxLevel(artifactId);
			// At or above the max level, the max-level toast is shown and nothing is bought.
			if (current < max)
			{
				// Buy.
				WealthType wealthType = Const.GetPubItemCostWealthType(itemView.pubItemType, current);
				int cost = Calc.GetArtifactLevelUpCost(artifactId, current);
				bool hasEnough = Util.HasEnoughWealth(wealthType, cost);
				if (hasEnough)
				{
					// Buy confirmation.
					string question = Lang.Get("artifact_buy_question");
					// Every artifact level-up waits for this confirmation before
					// Data.ArtifactLevelUp runs. Only the clicked cell is redrawn.
					_buyConfirmPopup.Open(question, itemView.icon, itemView.itemName, itemView.costString, WealthType.soulstone, () =>
					{
						bool dirty = Data.ArtifactLevelUp(artifactId);
						if (dirty)
						{
							PubItemInfo newInfo = PubItemInfo.CreateFromArtifact(Const.FindArtifactInfo(artifactId));
							itemView.UpdateView(newInfo);

							if (m_OnWealthChanged != null)
							{
								m_OnWealthChanged();
							}

							if (m_OnItemSelected != null)
							{
								m_OnItemSelected(itemView);
							}

							// Toast.
							FloatingText.ShowNoti(Lang.Get("artifact_buy_success"));
						}
					});
				}
				else
				{
					FloatingText.ShowNoti(Util.GetLackOfWealthString(wealthType));
				}
			}
			else
			{
				// Toast.
				FloatingText.ShowNoti(Lang.Get("common_floating_max_level"));
			}
		}
	}

	#endregion
}
