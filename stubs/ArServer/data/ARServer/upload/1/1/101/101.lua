-- Content script of the sample model (module Car).
Car = {}
Car.updates = 0

function Car.start_after(go)
    MyHelper.setFlipX(go)
    go:GetComponent(luanet.ctype(ActionParse)):doAction()
    return true
end

-- Updates pause while the menu is open.
function Car.update_before(go)
    return not GameManager.m_isMenuPanelOn
end

function Car.update_after(go)
    Car.updates = Car.updates + 1
    return true
end

-- A tap on the picture's centre turns the model upside down.
function Car.input_after(go, state)
    if state == 1 and CSharpHelper.mouseClickPos == 1 then
        MyHelper.setFlipY(go)
    end
    return true
end

function Car.OnTrackableStateChanged(go, previous, current)
    Car.trackState = current
    return true
end

function Car.Car_12_frameEvent_walk(go, args)
    Car.frameEvent = true
    return true
end

function Car.onActionDone(go)
    Car.actionsDone = true
    return true
end

function Update()
    Car.frames = (Car.frames or 0) + 1
end
