/*
 * Names the bonus kinds a Prize can carry; order sets the numeric values.
 */
namespace OnlineGame
{
	public enum PrizeType
	{
		death,
		fire_ball,
		radiation_ball,
		rocket,
		gun_ammo,
		big_bit,
		small_bit,
		new_ball,
		glue_bit,
		big_ball,
		small_ball,
		plus_life
	};
}
