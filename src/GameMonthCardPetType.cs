/// <summary>
/// How a pet shown by PetGetWindow was obtained (its second parameter; PetTimesAck.type carries
/// the same value from the server).
/// </summary>
public enum GameMonthCardPetType
{
    grabpet = 1,
}
