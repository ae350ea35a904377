/*
 * Matrix kinds; pet_matrix is the only member, with value 1.
 */
namespace DraviLix
{
    public enum MatrixType
    {
        pet_matrix = 1
    }
}
