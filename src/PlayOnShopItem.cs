/*
 * Adds nothing to its base, so buying only withdraws and logs its virtual-money price.
 */
using UnityEngine;

public class PlayOnShopItem : VirtualMoneyShopItem {
}
