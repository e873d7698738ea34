-- The server side of the stored routine debugger: the cr_debug database (MySqlDebugEngine.DeployDebugEngine runs it).
-- A routine compiled for debug declares cr_stack_depth by ENTER_MODULE and calls TRACE before each statement and
-- UPDATE_WATCH after the statements that set its variables. The session that runs it is in debug mode (DEBUG_ON):
-- there TRACE records the statement in the call stack and, where the debugger wants a stop, waits until CONTINUE.
-- The debugger's own session ATTACHes to that debug session and reads the call stack and the watch values.
-- Step kinds: 0 step into, 1 step out, 2 step over, 3 run. Each CONTINUE counts a run (run_no); a stop is marked
-- in the top frame with the run it ended (stop_no).
CREATE DATABASE IF NOT EXISTS cr_debug;
DROP TABLE IF EXISTS cr_debug.debuggings;
DROP TABLE IF EXISTS cr_debug.breakpoints;
DROP TABLE IF EXISTS cr_debug.callstack;
DROP TABLE IF EXISTS cr_debug.watches;
CREATE TABLE cr_debug.debuggings (
  debug_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  proc_id BIGINT NOT NULL,
  debugger_id BIGINT,
  step_kind INT NOT NULL DEFAULT 0,
  stop_depth INT NOT NULL DEFAULT 0,
  run_no INT NOT NULL DEFAULT 0
) ENGINE=InnoDB;
CREATE TABLE cr_debug.breakpoints (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  debug_id INT NOT NULL,
  db_name VARCHAR(64) NOT NULL,
  routine_name VARCHAR(64) NOT NULL,
  line_no INT NOT NULL
) ENGINE=InnoDB;
CREATE TABLE cr_debug.callstack (
  debug_id INT NOT NULL,
  stack_depth INT NOT NULL,
  db_name VARCHAR(64) NOT NULL,
  routine_name VARCHAR(64) NOT NULL,
  routine_type INT NOT NULL,
  line_from INT NOT NULL DEFAULT 0,
  line_to INT NOT NULL DEFAULT 0,
  col_from INT NOT NULL DEFAULT 0,
  col_to INT NOT NULL DEFAULT 0,
  stop_no INT NOT NULL DEFAULT 0,
  PRIMARY KEY (debug_id, stack_depth)
) ENGINE=InnoDB;
CREATE TABLE cr_debug.watches (
  debug_id INT NOT NULL,
  stack_depth INT NOT NULL,
  watch_name VARCHAR(64) NOT NULL,
  watch_value TEXT,
  PRIMARY KEY (debug_id, stack_depth, watch_name)
) ENGINE=InnoDB;

DROP FUNCTION IF EXISTS cr_debug.GET_VERSION;
CREATE FUNCTION cr_debug.GET_VERSION() RETURNS INT DETERMINISTIC
  RETURN 10022;

-- The session becomes a debug session (once: called again, it keeps the one it has); its id is the debugger's
-- to ATTACH.
DROP PROCEDURE IF EXISTS cr_debug.DEBUG_ON;
CREATE PROCEDURE cr_debug.DEBUG_ON(OUT debug_id INT)
BEGIN
  SET debug_id = (SELECT MAX(d.debug_id) FROM cr_debug.debuggings d WHERE d.proc_id = CONNECTION_ID());
  IF debug_id IS NULL THEN
    INSERT INTO cr_debug.debuggings (proc_id) VALUES (CONNECTION_ID());
    SET debug_id = LAST_INSERT_ID();
  END IF;
  SET @debug_id = debug_id;
  SET @cr_depth = 0;
END;

DROP PROCEDURE IF EXISTS cr_debug.DEBUG_OFF;
CREATE PROCEDURE cr_debug.DEBUG_OFF()
BEGIN
  DELETE FROM cr_debug.debuggings WHERE debug_id = @debug_id;
  DELETE FROM cr_debug.callstack WHERE debug_id = @debug_id;
  DELETE FROM cr_debug.watches WHERE debug_id = @debug_id;
  SET @debug_id = NULL;
END;

DROP PROCEDURE IF EXISTS cr_debug.ATTACH;
CREATE PROCEDURE cr_debug.ATTACH(IN debug_id INT)
BEGIN
  SET @debug_id = debug_id;
  UPDATE cr_debug.debuggings d SET d.debugger_id = CONNECTION_ID() WHERE d.debug_id = debug_id;
END;

DROP PROCEDURE IF EXISTS cr_debug.DETACH;
CREATE PROCEDURE cr_debug.DETACH()
BEGIN
  DELETE FROM cr_debug.breakpoints WHERE debug_id = @debug_id;
  SET @debug_id = NULL;
END;

DROP PROCEDURE IF EXISTS cr_debug.SET_BREAKPOINT;
-- Answers the breakpoint's id.
CREATE PROCEDURE cr_debug.SET_BREAKPOINT(IN db_name VARCHAR(64), IN routine_name VARCHAR(64), IN line_no INT)
BEGIN
  INSERT INTO cr_debug.breakpoints (debug_id, db_name, routine_name, line_no) VALUES (@debug_id, db_name, routine_name, line_no);
  SELECT LAST_INSERT_ID();
END;

-- Lets the routine go on until the next stop the step kind makes (stepping over or out: in the frame it is in now).
DROP PROCEDURE IF EXISTS cr_debug.CONTINUE;
CREATE PROCEDURE cr_debug.CONTINUE(IN step_kind INT)
  UPDATE cr_debug.debuggings
     SET step_kind = step_kind, run_no = run_no + 1,
         stop_depth = IFNULL((SELECT MAX(c.stack_depth) FROM cr_debug.callstack c WHERE c.debug_id = @debug_id), 0)
   WHERE debug_id = @debug_id;

-- Waits at most @timeout seconds for the routine and answers its state: 1 it stopped, 2 its debug session ended,
-- 0 it still runs.
DROP PROCEDURE IF EXISTS cr_debug.SYNCHRONIZE;
CREATE PROCEDURE cr_debug.SYNCHRONIZE()
BEGIN
  DECLARE state INT;
  DECLARE wait_end DATETIME(6) DEFAULT NOW(6) + INTERVAL IFNULL(@timeout, 1) SECOND;
  DECLARE target BIGINT;
  DECLARE run INT;
  WHILE state IS NULL DO
    SET target = (SELECT proc_id FROM cr_debug.debuggings WHERE debug_id = @debug_id);
    SET run = (SELECT run_no FROM cr_debug.debuggings WHERE debug_id = @debug_id);
    IF target IS NULL OR NOT EXISTS (SELECT 1 FROM information_schema.PROCESSLIST WHERE ID = target) THEN
      SET state = 2;
    ELSEIF EXISTS (SELECT 1 FROM cr_debug.callstack WHERE debug_id = @debug_id AND stop_no = run) THEN
      SET state = 1;
    ELSEIF NOW(6) > wait_end THEN
      SET state = 0;
    ELSE
      DO SLEEP(0.02);
    END IF;
  END WHILE;
  SELECT state;
END;

-- A routine starts: its frame goes on the call stack of a debug session.
DROP FUNCTION IF EXISTS cr_debug.ENTER_MODULE;
CREATE FUNCTION cr_debug.ENTER_MODULE(routine_name VARCHAR(64), db_name VARCHAR(64), routine_type INT) RETURNS INT
  MODIFIES SQL DATA
BEGIN
  DECLARE depth INT DEFAULT IFNULL(@cr_depth, 0) + 1;
  IF @debug_id IS NOT NULL THEN
    DELETE FROM cr_debug.callstack WHERE debug_id = @debug_id AND stack_depth >= depth;
    DELETE FROM cr_debug.watches WHERE debug_id = @debug_id AND stack_depth >= depth;
    INSERT INTO cr_debug.callstack (debug_id, stack_depth, db_name, routine_name, routine_type)
      VALUES (@debug_id, depth, db_name, routine_name, routine_type);
  END IF;
  SET @cr_depth = depth;
  RETURN depth;
END;

-- Before a statement (and at the routine's end, where the end comes first): records where the routine is and
-- stops there if the step kind or a breakpoint on the line says so, until the debugger lets it go on.
DROP PROCEDURE IF EXISTS cr_debug.TRACE;
CREATE PROCEDURE cr_debug.TRACE(IN line_from INT, IN line_to INT, IN col_from INT, IN col_to INT, IN depth INT)
BEGIN
  DECLARE run INT;
  DECLARE step INT;
  DECLARE stop_depth INT;
  IF @debug_id IS NOT NULL THEN
    SET @cr_depth = depth;
    DELETE FROM cr_debug.callstack WHERE debug_id = @debug_id AND stack_depth > depth;
    DELETE FROM cr_debug.watches WHERE debug_id = @debug_id AND stack_depth > depth;
    UPDATE cr_debug.callstack c SET c.line_from = line_from, c.line_to = line_to, c.col_from = col_from, c.col_to = col_to
     WHERE c.debug_id = @debug_id AND c.stack_depth = depth;
    SELECT d.run_no, d.step_kind, d.stop_depth INTO run, step, stop_depth FROM cr_debug.debuggings d WHERE d.debug_id = @debug_id;
    IF step = 0 OR (step = 2 AND depth <= stop_depth) OR (step = 1 AND depth < stop_depth) OR EXISTS (
        SELECT 1 FROM cr_debug.breakpoints b JOIN cr_debug.callstack c ON c.debug_id = b.debug_id AND c.stack_depth = depth
         WHERE b.debug_id = @debug_id AND b.db_name = c.db_name AND b.routine_name = c.routine_name AND b.line_no = line_from) THEN
      UPDATE cr_debug.callstack c SET c.stop_no = run WHERE c.debug_id = @debug_id AND c.stack_depth = depth;
      -- A debugger that is gone (its session ended) lets the routine go on too.
      WHILE EXISTS (SELECT 1 FROM cr_debug.debuggings d JOIN information_schema.PROCESSLIST p ON p.ID = d.debugger_id
                     WHERE d.debug_id = @debug_id AND d.run_no = run) DO
        DO SLEEP(0.02);
      END WHILE;
    END IF;
    -- Past its end the routine returns to its caller.
    IF line_from > line_to OR (line_from = line_to AND col_from > col_to) THEN
      SET @cr_depth = depth - 1;
    END IF;
  END IF;
END;

DROP PROCEDURE IF EXISTS cr_debug.UPDATE_WATCH;
CREATE PROCEDURE cr_debug.UPDATE_WATCH(IN watch_name VARCHAR(64), IN watch_value TEXT)
  IF @debug_id IS NOT NULL THEN
    REPLACE INTO cr_debug.watches VALUES (@debug_id, IFNULL(@cr_depth, 0), watch_name, watch_value);
  END IF;
