/*
 * Contracts for an execution plan with Generate and Count, and for plan items carrying ids, text,
 * an image index and a step.
 */
namespace JallaRel.DbTools
{
	public interface IExecutionPlan
	{
		int Generate();
		int Count { get;}
	}

	public interface IPlanItem
	{
		string Name { get;}
		string Content { get;}
		string Description { get;}
		long ItemId { get;}
		long ParentId { get; }
		int ImageIndex { get;}
		int Step { get;}
		void SetStep(int number, int count);
	}
}
